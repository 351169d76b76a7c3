/*
 * Orbit-style camera for noclip that keeps a followPoint and sits dist units from it along
 * followDir. Update moves the follow point from stick and keyboard input, except in SetToPoint
 * kril mode, where face buttons align the view or drop the point at the camera. LateUpdate then
 * turns cameraYRot according to currentMode, after the position has changed. The static instance
 * is set in Awake and read by NoClipCam and NoClipHUD.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

public partial class NoClipOrbitCam : MonoBehaviour
{
    public Transform transformToFollow;
    /// <summary>
    /// This is the distance kept from followPoint; it grows while moving and is reset by ResetDist
    /// and by the FaceUp release.
    /// </summary>
    public float dist = 3f;
    public Vector3 followPoint;

    public enum LookMode
    {
        Debug,
        SetToPoint,
        Player_Move
    }

    public LookMode currentMode;

    public Transform cameraYRot;

    public PlayerInputRewired _input;
    public float lookSpeed = 1;

    public float aimAngleX = 0, aimAngleY = 8;

    public static NoClipOrbitCam _orbitCam;

    public void ResetDist()
    {
        // Zeroes dist at once and starts LerpDist with the previous value.
        var curDist = dist;
        dist = 0;

        StartCoroutine(LerpDist(11, curDist, 0.075f));
    }

    public void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Points from followPoint to the camera; UpdateCamLook negates it to get the look direction.
    /// </summary>
    public Vector3 followDir => transform.position - followPoint;

    public void Update()
    {
        // Skips the frame while Player hasn't supplied input yet.
        if (input == null) {
            _input = Player.instance.input;
            return;
        }
        
            // Repeats NoClipHUD.SetKrilModeText each frame, so the HUD follows mode changes made
            // here.
            NoClipHUD.instance.holdingKrilText.enabled = krilMode == KrilMode.SetToPoint;
            NoClipHUD.instance.krilOnText.enabled = krilMode == KrilMode.Attention;
            NoClipHUD.instance.krilOffText.enabled = krilMode == KrilMode.Off;

        switch (krilMode)
        {
            case KrilMode.SetToPoint:
                if (input.controller.GetButtonDown("FaceLeft") || input.controller.GetButtonDown("FaceRight"))
                    SetToStartForward(cameraYRot.eulerAngles);

                // NOTE: Hold down circle to place Kril at Noclip camera's position
                if(input.controller.GetButtonDown("FaceUp"))
                    TutorialKril.instance.agent.isStopped = true;
                // On release the kril agent resumes and followPoint moves to the camera with dist
                // 0, so the orbit restarts from the camera's own spot.
                if(input.controller.GetButtonUp("FaceUp"))
                {
                    TutorialKril.instance.agent.isStopped = false;
                    followPoint = transform.position;
                    dist = 0;
                }
                break;
            default:
                UpdateFollowPoint();
                break;
        }
    }

    public void LateUpdate()
    {
        UpdateCamLook(currentMode);
    }

    public PlayerInputRewired input => _input;
    
    public void UpdateCamLook(LookMode lookMode)
    {
        switch (lookMode) {
            case LookMode.Debug:
                // Debug pitch comes from aimAngleY and yaw from aimAngleX, the values
                // SetToStartForward stores.
                var lookValue = new Vector2(aimAngleX, aimAngleY);
                cameraYRot.eulerAngles = new Vector3(lookValue.y, lookValue.x, 0);
                break;
            case LookMode.SetToPoint:
                // SetToPoint leaves the rotation as it is.
                break;
            default:
                var look = Quaternion.LookRotation(-followDir, Vector3.up);

                float eX() => look.eulerAngles.x;
                float eY() => look.eulerAngles.y;

                // Mathf.LerpAngle clamps t to 1, so at 60 fps with lookSpeed 1 (t about 3.3) the
                // camera snaps straight to the target.
                var lerpMult = Time.deltaTime * lookSpeed * 200;
                cameraYRot.eulerAngles = new Vector3(Mathf.LerpAngle(cameraYRot.eulerAngles.x,eX(),lerpMult), 
                    Mathf.LerpAngle(cameraYRot.eulerAngles.y,eY(),lerpMult), 
                    0);

                break;
        }
    }

    public void SetToStartForward(in Vector3 eulerAngles)
    {
        // The angles are stored swapped so that Debug mode rebuilds the same rotation from them.
        aimAngleX = eulerAngles.y;
        aimAngleY = eulerAngles.x;
        cameraYRot.eulerAngles = eulerAngles;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // NOTE: couldn't be bothered to find out how Gizmos.DrawRay works
        // go through transform.position
        Gizmos.DrawLine(followPoint - followDir * 2, followPoint + followDir * 2);
    }

    public void UpdateFollowPoint()
    {
        var up = Vector3.up;
        var forwardAxis = ProjectDirectionOnPlane(cameraYRot.transform.forward, up);
        var rightAxis = ProjectDirectionOnPlane(cameraYRot.transform.right, up);

        // Speed is capped at 1: input.speed 1.4 gives 1 and 0.5 gives 0.5, and without input.move
        // it is 1.
        float speed = Mathf.Min(input.move ? input.speed : 1,1);

        Vector3 direction = forwardAxis * input.GetMovementAxisController().y*speed + rightAxis * input.GetMovementAxisController().x*speed;

        // debug input
        var _upPress = Convert.ToSingle(Input.GetKey(KeyCode.Space));
        // Space and LeftControl add +1 and -1 on y; holding both cancels to 0.
        var _downPress = Convert.ToSingle(Input.GetKey(KeyCode.LeftControl));

        var debugY = new Vector3(0, _upPress + -_downPress, 0);
        
        if (input.GetMovementAxisController().x != 0  || input.GetMovementAxisController().y != 0 || debugY.y !=0)
        {
            // dist grows one unit per second of movement, or 0.75 units while sprinting.
            dist += (1 - (input.SprintHeld() ? 0.25f : 0)) * Time.deltaTime;
            followPoint += (direction+debugY) * Time.deltaTime * 7.5f * curKrilMult;
            
            // followDir is read after followPoint has moved, so the camera stays on the line from
            // the new follow point through its old position.
            var newPos = followPoint+followDir.normalized*dist;
            transform.position = newPos;
        }
    }

    public static NoClipOrbitCam instance {
        get => _orbitCam;
        set {
            _orbitCam = value;
        }
    }
}
