/*
 * Wraps a Rewired player as named button and axis queries for the game. Every query checks the
 * enabled flag first and returns false or 0 while it is off, so DisableControls silences all input
 * without unbinding anything. Awake binds the controller and turns input on; until then enabled is
 * false, so no query touches the still-unset controller. Camera input is read at most once per
 * frame and cached.
 */
using UnityEngine;

public class PlayerInputRewired : PlayerInput {
    /// <summary>
    /// Action names passed to Rewired, which must match the actions in its input setup; the mouse
    /// constants name the same actions as the stick ones.
    /// </summary>
    public const string cameraVString = "CameraVertical";
    public const string cameraHString = "CameraHorizontal";
    public const string cameraVMouseString = "CameraVertical";
    public const string cameraHMouseString = "CameraHorizontal";
    public const string VString = "Vertical";
    public const string HString = "Horizontal";

    public Rewired.Player controller;
    /// <summary>
    /// The gate read by every query below; other code also reads it to tell whether input is on.
    /// </summary>
    public bool enabled;

    public Vector2 _cameraAxis;
    /// <summary>
    /// Time.frameCount of the last camera read, which ties _cameraAxis to a single frame.
    /// </summary>
    public int _frameLastPolledCameraAxis;

    /// <summary>
    /// Input is only switched on here, once the controller has been bound.
    /// </summary>
    public override void Awake() {
        base.Awake();
        controller = LocalPlayer;
        enabled = true;
    }

    /// <summary>
    /// Raw Rewired value for the move action, or 0 while disabled, which also makes the combined
    /// movement vectors below zero.
    /// </summary>
    public float GetHorizontalAxis() {
        return enabled ? controller.GetAxis(HString) : 0f;
    }
    public float GetVerticalAxis() {
        return enabled ? controller.GetAxis(VString) : 0f;
    }
    public Vector2 GetMovementAxisController() {
        return new Vector2(GetHorizontalAxis(), GetVerticalAxis());
    }
    // The noclip camera's reading of the move stick (x/z) and of its debug flip button
    public bool move { get { return GetMovementAxisController() != Vector2.zero; } }
    /// <summary>
    /// Magnitude of the stick pair, so a reading of (0.6, 0.8) gives 1.
    /// </summary>
    public float speed { get { return GetMovementAxisController().magnitude; } }
    public Vector3 moveVector3 { get { return new Vector3(GetHorizontalAxis(), 0f, GetVerticalAxis()); } }
    public bool debugNoClip { get { return enabled && controller.GetButton("DebugNoClip"); } }

    /// <summary>
    /// Pressed methods use GetButtonDown and are true only on the first frame of a press; Held
    /// methods stay true every frame the button is down; Released methods are true on the frame it
    /// comes up.
    /// </summary>
    public bool FocusPressed() {
        return enabled && controller.GetButtonDown("Focus");
    }
    public bool FocusHeld() {
        return enabled && controller.GetButton("Focus");
    }
    public bool AnyActionPressed() {
        return enabled && controller.GetAnyButtonDown();
    }

    public void EnableControls() {
        enabled = true;
    }
    public void DisableControls() {
        enabled = false;
    }
    public bool IsEnabled() {
        return enabled;
    }

    public bool FirePressed() {
        return enabled && controller.GetButtonDown("Fire");
    }
    public bool FireHeld() {
        return enabled && controller.GetButton("Fire");
    }
    public bool BlockPressed() {
        return enabled && controller.GetButtonDown("Block");
    }
    public bool DrinkPressed() {
        return enabled && controller.GetButtonDown("Drink");
    }
    public bool BlockHeld() {
        return enabled && controller.GetButton("Block");
    }
    public bool InvertCameraXPressed() {
        return enabled && controller.GetButtonDown("InvertCameraX");
    }
    public bool InteractPressed() {
        return enabled && controller.GetButtonDown("Interact");
    }
    public bool InteractHeld() {
        return enabled && controller.GetButton("Interact");
    }
    public bool DodgePressed() {
        return enabled && controller.GetButtonDown("Dodge");
    }
    public bool DodgeHeld() {
        return enabled && controller.GetButton("Dodge");
    }
    public bool DodgeReleased() {
        return enabled && controller.GetButtonUp("Dodge");
    }
    public bool SprintPressed() {
        return enabled && controller.GetButtonDown("Sprint");
    }
    public bool SprintHeld() {
        return enabled && controller.GetButton("Sprint");
    }
    public bool SprintReleased() {
        return enabled && controller.GetButtonUp("Sprint");
    }

    /// <summary>
    /// The first call in a frame reads both camera axes and stores them; later calls in the same
    /// frame return the stored pair, so every caller sees the same value.
    /// </summary>
    public Vector2 GetCameraAxis() {
        if (_frameLastPolledCameraAxis != Time.frameCount) {
            _frameLastPolledCameraAxis = Time.frameCount;
            _cameraAxis = new Vector2(GetCameraHorizontalAxisController(), GetCameraVerticalAxisController());
        }
        return _cameraAxis;
    }
    public float GetCameraHorizontalAxisController() {
        return enabled ? controller.GetAxis(cameraHString) : 0f;
    }
    public float GetCameraVerticalAxisController() {
        return enabled ? controller.GetAxis(cameraVString) : 0f;
    }

    /// <summary>
    /// Returns 1 for right, -1 for left and 0 otherwise; if both are pressed on the same frame,
    /// right wins.
    /// </summary>
    public int GetInventoryAxis() {
        if (!enabled) return 0;
        if (controller.GetButtonDown("InventoryRight")) return 1;
        if (controller.GetButtonDown("InventoryLeft")) return -1;
        return 0;
    }

    public bool JumpPressed() {
        return enabled && controller.GetButtonDown("Jump");
    }
    public bool JumpHeld() {
        return enabled && controller.GetButton("Jump");
    }
    public bool AltAttackPressed() {
        return enabled && controller.GetButtonDown("AltAttack");
    }
    public bool AltAttackHeld() {
        return enabled && controller.GetButton("AltAttack");
    }
    public bool AltAttackReleased() {
        return enabled && controller.GetButtonUp("AltAttack");
    }
    public bool UmamiAttackPressed() {
        return enabled && controller.GetButtonDown("UmamiAttack");
    }
    public bool UmamiAttackHeld() {
        return enabled && controller.GetButton("UmamiAttack");
    }
    public bool UmamiAttackReleased() {
        return enabled && controller.GetButtonUp("UmamiAttack");
    }
    public bool ShellAbilityPressed() {
        return enabled && controller.GetButtonDown("ShellAbility");
    }
    public bool ShellAbilityHeld() {
        return enabled && controller.GetButton("ShellAbility");
    }
    public bool ShellAbilityReleased() {
        return enabled && controller.GetButtonUp("ShellAbility");
    }
    public bool FocusSwapLeft() {
        return enabled && controller.GetButtonDown("FocusSwapLeft");
    }
    public bool FocusSwapRight() {
        return enabled && controller.GetButtonDown("FocusSwapRight");
    }
    public bool FocusSwapUp() {
        return enabled && controller.GetButtonDown("FocusSwapUp");
    }
    public bool FocusSwapDown() {
        return enabled && controller.GetButtonDown("FocusSwapDown");
    }
    public bool CycleTechniquePressed() {
        return enabled && controller.GetButtonDown("CycleTechnique");
    }
    public bool SwapHammerPressed() {
        return enabled && controller.GetButtonDown("SwapHammer");
    }
    public bool SwapHammerHeld() {
        return enabled && controller.GetButton("SwapHammer");
    }
}
