/*
 * Gives lazy access to one instance, creating a GameObject if none exists. canInput is true when
 * no Player exists or when the Player has control. EnableInput clears the player's input lock.
 */
using Rewired;
using UnityEngine;

// Whether the game takes the player's input now, and from which kind of controller
public class InputManager : MonoBehaviour
{
    static InputManager _instance;

    public static InputManager instance
    {
        get
        {
            return _instance != null ? _instance : _instance = new GameObject("InputManager").AddComponent<InputManager>();
        }
    }

    public static bool keyboardAndMouse
    {
        get
        {
            // Reads Rewired's first player; any last-used controller type other than a joystick
            // counts as keyboard and mouse.
            return ReInput.players.GetPlayer(0).controllers.GetLastActiveControllerType() != ControllerType.Joystick;
        }
    }

    public bool canInput { get { return Player.instance == null || Player.instance.hasControl; } }

    public void Awake()
    {
        _instance = this;
    }

    public static void EnableInput()
    {
        if (Player.instance != null) Player.instance.SetInputLock(false);
    }
}
