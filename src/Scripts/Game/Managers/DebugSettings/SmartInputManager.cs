using UnityEngine;

// The platform whose button prompts are shown, read from the save file
public class SmartInputManager : MonoBehaviour
{
    public static SmartInputManager inst;
    public Platform promptPlatform;

    public void Awake()
    {
        inst = this;
    }

    public void QuickRefreshSetup()
    {
        promptPlatform = CrabFile.current.HUDShowButtonPrompts ? CrabFile.current.ActingPlatform : Platform.PC;
    }
}
