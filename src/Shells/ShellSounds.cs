using System;

//The FMOD events (paths under event:/) a shell plays
[Serializable]
public class ShellSounds
{
    public string spawn = "Shell/Shell_Spawn";
    public string shellBreak = "Shell/Shell_Break";
    public string breakBullet = "Shell/Shell_Break_Bullet";
    public string mimicBreak = "Shell/Shell_Mimic_Break";
}
