/*
 * Free-flying debug camera. Switching it on locks pausing and sets ZoneManager's protect state to
 * SectionsOnly; switching it off resets the Cinemachine POV and restores both. On each active
 * frame, Update reads Rewired input, advances NoClipOrbitCam's follow point, and turns stick input
 * into desiredVelocity along camera axes flattened against the local gravity axis; AdjustVelocity
 * steps velocity toward that by a capped amount. SetPlayerActive disables the player while flying
 * and, on return, places them according to KrilMode. OnEnable needs NoClipOrbitCam and NoClipHUD
 * instances already set.
 */
using System;
using Cinemachine;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Serialization;

public class NoClipCam : MonoBehaviour
{
    public CinemachineVirtualCamera cam;
    public PostProcessLayer pp;

    /// <summary>
    /// This is the pose the player is moved to when noclip ends with KrilMode.Off.
    /// </summary>
    public Transform krilOffset;

    public enum KrilMode
    {
        SnapToCam,
        On,
        Off
    }

    public static NoClipCam _noClipCam;

    public PlayerInputRewired _input;
    public static NoClipCam noClipCam {
        get => _noClipCam;
        set {
            _noClipCam = value;
        }
    }

    public PlayerInputRewired input {
        get => _input;
        set {
            _input = value;
        }
    }

    public Vector3 moveDir;
    public Vector3 noCamInput;
    /// <summary>
    /// ToggleNoClipCam flips this; Update does nothing while it is false.
    /// </summary>
    public bool active;
    public float moveYAxis;
    public Vector3 yAdj;
    /// <summary>
    /// Only AdjustVelocity changes velocity; desiredVelocity is recomputed on every active Update.
    /// </summary>
    [ReadOnly]public Vector3 velocity, desiredVelocity, connectionVelocity;
    
    [SerializeField, Range(0f, 100f)]
    public float maxAcceleration = 10f, maxSprintingAcceleration = 20f;
    [SerializeField, Range(0f, 100f)]
    public float maxSpeed = 10f, maxSpeedSprinting = 20f;

    public Transform lookTransform;
    [ReadOnly]public Vector3 upAxis, rightAxis, forwardAxis;
    
    public void OnEnable()
    {
        NoClipCam.noClipCam = this;
        NoClipOrbitCam.instance.ResetDist();
        NoClipHUD.instance.SetKrilModeText();
    }

    public void Awake()
    {
        // Player.instance must exist by Awake; Update retries if input is still null.
        input = Player.instance.input;
    }

    [Button]
    public void ToggleNoClipCam()
    {
        print("toggle");
        active = !active;
        SetNoClipActive(active);
    }

    public void SetNoClipActive(bool noClipOn)
    {
        // Turning on seeds the orbit camera's follow point at this camera's position, locks
        // pausing and narrows zone protection. Turning off resets the look axes first and then
        // releases both.
        if (noClipOn)
        {
            // cam config for noclip
            NoClipOrbitCam._orbitCam.followPoint = transform.position;
            PauseManager.instance.pauseLocked = true;
            ZoneManager.instance.zoneProtectState = ZoneManager.ZoneProtectState.SectionsOnly;
            
        } else {
            ResetCamera();
            
            PauseManager.instance.pauseLocked = false;
            ZoneManager.instance.zoneProtectState = ZoneManager.ZoneProtectState.Off;
        }
    }

    public void SetNoClipHud(bool status)
    {
        if (status)
        {
            NoClipHUD.instance.gameObject.SetActive(true);
                
        } else {
            NoClipHUD.instance.gameObject.SetActive(false);
            ResetCamera();
        }
    }

    public void SetPlayerActive(bool noClipOn, KrilMode krilMode = KrilMode.Off)
    {
        if (noClipOn)
        {
            Player.instance.TogglePlayerActive(false);
            // The cursor is locked while flying and confined once the player returns.
            Cursor.lockState = CursorLockMode.Locked;
            Player.instance.isNoClipMode = true;
        }
        else {
            Player.instance.TogglePlayerActive(true);
            // SnapToCam moves the player to the camera and On leaves them where they were. Off, or
            // any other value, puts them at krilOffset's position and rotation.
            switch (krilMode) {
                case KrilMode.SnapToCam:
                    Player.instance.transform.position = transform.position;
                    break;
                case KrilMode.On:
                    break;
                case KrilMode.Off:
                default:
                    Player.instance.transform.position = krilOffset.position;
                    Player.instance.transform.rotation = krilOffset.rotation;
                    break;
            }
            Cursor.lockState = CursorLockMode.Confined;
            Player.instance.isNoClipMode = false;
        }
    }

    public void ResetCamera()
    {
        var p = input;
        // Zeroes both POV axes and the player's stored camera axis, so the view returns to its
        // default heading.
        cam.GetCinemachineComponent<CinemachinePOV>().m_HorizontalAxis.Value=0;
        cam.GetCinemachineComponent<CinemachinePOV>().m_VerticalAxis.Value=0;
        p._cameraAxis = new Vector2(0,0);
    }

    public void Update()
    {   
        if (!active) return;

        // Input is fetched late when Player wasn't ready at Awake; that frame does no movement.
        if (input == null) {
            input = Player.instance.input;
            return;
        }

        NoClipOrbitCam.instance.UpdateFollowPoint();
        

        if (input.FirePressed())
        {
            CycleCamMode();
        }

        // NOTE: This allows us to use the noclip cam to hit debug triggers if we wanted to
        // by forcing a full physics pass, but uses more CPU power
        if(input.BlockPressed())
        {
            Physics.Simulate(Time.deltaTime);
        }

        // usePlayerMove is true when input.move is false.
        var usePlayerMove = !input.move;
        
        upAxis = LocalGravity.GetGravityAxis(transform.position, lookTransform.position);

        Vector3 camRight, camForward;
        bool flipForward = false;

        if (usePlayerMove)
        {
            camRight = lookTransform.right;
            camForward = lookTransform.forward;
        }
        else
        {
            // In debugNoClip the camera's own axes are used, and the input is negated below.
            if(input.debugNoClip)
            {
                camRight = transform.right;
                camForward = transform.forward;
                flipForward = true;

            }
            else {
                camRight = lookTransform.right;
                camForward = lookTransform.forward;
            }
        }
        
        // Both axes are flattened against the gravity axis and normalized, so looking up or down
        // doesn't change movement speed.
        rightAxis = ProjectDirectionOnPlane(camRight, upAxis);
        forwardAxis = ProjectDirectionOnPlane(camForward, upAxis);

        Vector3 inputVector = input.moveVector3 * (flipForward ? -1 : 1);
        moveDir = (forwardAxis * inputVector.z + rightAxis * inputVector.x);
        noCamInput = (transform.up * inputVector.z + transform.right * inputVector.x);
        // The y of desiredVelocity is carried over from its previous value; only x and z follow
        // moveDir, scaled by maxSpeedSprinting or maxSpeed.
        desiredVelocity = new Vector3(moveDir.x, desiredVelocity.y, moveDir.z) *
                          ((input.SprintHeld()) ? maxSpeedSprinting : maxSpeed);
    }
    
    public void AdjustVelocity() {
        Vector3 xAxis, zAxis;

        xAxis = ProjectDirectionOnPlane(rightAxis, upAxis);
        zAxis = ProjectDirectionOnPlane(forwardAxis, upAxis);

        connectionVelocity = ProjectDirectionOnPlane(connectionVelocity,upAxis);

        var acceleration = ((input.SprintHeld()) ? maxSprintingAcceleration : maxAcceleration);

        // The step rate is the acceleration itself while sprinting and three times it otherwise:
        // with the defaults that is 20 while sprinting and 30 when not.
        var sprintCheck = (input.SprintHeld()) ? acceleration : acceleration * 3;

        // Both components are divided by the same dot product of desiredVelocity with moveDir's
        // direction.
        var xRelativeToTransform = Vector3.Dot(velocity, xAxis)/Vector3.Dot(desiredVelocity,moveDir.normalized);
        var zRelativeToTransform = Vector3.Dot(velocity, zAxis)/Vector3.Dot(desiredVelocity,moveDir.normalized);

        var maxSpeedChange = sprintCheck * Time.deltaTime;
        
        // NOTE: The issue with the "catch-up" is because the current speed
        // is usually less than the max speed, and since its using a Lerp, it will
        // gradually approach the speed (like a sin wave drop off). So instead,
        // we need to subtract that difference first and then use a Lin mover to hit
        // that desired velocity, dropping the velocity immediately with no "curve"

        var deltaX = desiredVelocity.x - xRelativeToTransform;
        var deltaZ = desiredVelocity.z - zRelativeToTransform;

        // NOTE: clamp to a magnitude of the max speed change
        deltaX = Mathf.Sign(deltaX) * Mathf.Clamp(Mathf.Abs(deltaX), 0, maxSpeedChange);
        // As with deltaX, this keeps the sign and caps the size at maxSpeedChange: with a rate of
        // 30 and deltaTime 0.02 the cap is 0.6, so 5 becomes 0.6 and -5 becomes -0.6.
        deltaZ = Mathf.Sign(deltaZ) * Mathf.Clamp(Mathf.Abs(deltaZ), 0, maxSpeedChange);

        velocity += xAxis * (deltaX) +
                    zAxis * (deltaZ);
    }
    
    /// <summary>
    /// Removes the part of direction along normal and normalizes the rest; a direction parallel to
    /// normal leaves a zero vector.
    /// </summary>
    public Vector3 ProjectDirectionOnPlane (Vector3 direction, Vector3 normal) {
		return (direction - normal * Vector3.Dot(direction, normal)).normalized;
	}

    public void CycleCamMode()
    {
        // Advances the orbit camera's krilMode by one and wraps to SetToPoint after passing
        // Attention.
        if(++NoClipOrbitCam._orbitCam.krilMode > NoClipOrbitCam.KrilMode.Attention) {
            NoClipOrbitCam._orbitCam.krilMode = NoClipOrbitCam.KrilMode.SetToPoint;
        }
        
            NoClipHUD.instance.SetKrilModeText();
        
    }
}
