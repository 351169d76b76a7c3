using UnityEngine;

//The music of an arena: entering it starts its combat music
public class AudioSwitch_Arena : MonoBehaviour
{
    public static AudioSwitch_Arena current;
    public string music;

    public void Enter()
    {
        current = this;
        AudioManager.StartCombatMusic(music);
    }
}
