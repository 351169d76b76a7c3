/*
 * Manages save points where the player is offered to set a checkpoint. A single static activePoint
 * is shared by all points; assigning it closes the previous point's open prompt and opens a yes/no
 * prompt on the new one. Answering yes records the player's position as the level's next respawn
 * data, hides the point and saves; no just hides it. worldPos and forward are cached from the
 * transform by editor buttons and are what respawning and the gizmos use.
 */
using NaughtyAttributes;
using UnityEngine;

public class RespawnSpawnPoint : MonoBehaviour
{
    public bool useMoonJelly;
    public static RespawnSpawnPoint _rsp;
    public static RespawnSpawnPoint activePoint
    {
        get
        {
            return _rsp;
        }
        set
        {

            //Instantly toggle off current save point
            if (_rsp != null && _rsp != value)
            {
                _rsp.waitingForAnswer = false;

                if (_rsp.spawnedPrompt)
                {
                    _rsp.spawnedPrompt.Close();
                }
            }


            // Reassigning the same point skips the close step and calls SpawnPrompt again, which
            // returns early while a prompt is still waiting.
            _rsp = value;
            if (_rsp)
            {
                _rsp.SpawnPrompt();
            }
        }
    }

    [ReadOnly] public MenuWindow prompt;

    [ReadOnly]
    public YesNoMenuWindow spawnedPrompt;

    [ReadOnly]
    public bool waitingForAnswer;

    [ReadOnly]
    public bool loadAtMoonJelly = false;

    [ReadOnly]
    public Vector3 worldPos;
    [ReadOnly]
    public Vector3 forward;
    public LayerMask layerMask;
    public void Start()
    {
        // A point starts active only if the save's checkpoint entry for this scene holds this
        // component's instance ID.
        SetPointActive(SaveState.save.checkPoints.ContainsKey(SaveState.GetSceneName()) && SaveState.save.checkPoints[SaveState.GetSceneName()] == this.GetInstanceID());
    }

    [Button("Debug: Set Point Active")]
    public void SetPointActive(bool choice = true)
    {
        // Claiming only succeeds when no point is active, and releasing only when this point is
        // the active one, so one point cannot displace another here.
        if (choice)
        {
            if (!activePoint)
            {
                activePoint = this;
            }
        }
        else
        {
            if (activePoint == this)
            {
                activePoint = null;
            }
        }
    }

    [Button("Debug: Set Point Null")]
    public void SetPointNull()
    {
        activePoint = null;
    }

    public void Respawn()
    {
        // Respawns at the cached worldPos, keeping the player's current right vector as facing.
        var data = new Player.RespawnData(worldPos, Player.instance.transform.right);
        Level.Respawn(data);
    }

    public void SpawnPrompt()
    {
        if (!waitingForAnswer)
        {
            if(prompt == null)
            {
                // Without a prompt prefab the point finishes without asking; neither IfYes nor
                // IfNo runs.
                ChoiceComplete();
                return;
            }

            spawnedPrompt = (YesNoMenuWindow)GameManager.instance.menuWindowManager.SpawnWindow(prompt);
            waitingForAnswer = true;

            spawnedPrompt.OnComplete += delegate
            {
                // Read before ChoiceComplete, which nulls spawnedPrompt.
                bool choice = spawnedPrompt.choice;
                ChoiceComplete();

                if (choice)
                {
                    IfYes();
                }
                else
                {
                    IfNo();
                }
            };
        }
    }

    public void IfYes()
    {
        Debug.Log(name + ": Save Point checkpoint now ACTIVE in current level.");
        var data = new Player.RespawnData(Player.instance.transform.position);
        // The next respawn uses the player's position at the moment of answering, not worldPos.
        Level.DefaultNextRespawnData = data;

        gameObject.SetActive(false);
        // Only takes effect when no other point is active.
        SetPointActive();
        
        //Save that this point is now on
        SaveState.Save();
    }

    public void IfNo()
    {
        gameObject.SetActive(false);
    }

    public void ChoiceComplete()
    {
        waitingForAnswer = false;
        spawnedPrompt = null;
    }

    public void OnDrawGizmos()
    {
        //Point Sprite
        Gizmos.DrawWireSphere(worldPos, 0.25f);

        Gizmos.color = Color.gray;
        Gizmos.DrawWireCube(worldPos, new Vector3(2.42f, 4.5f, 2.4f));

        //If this is the active point

        if (SaveState.save.checkPoints == null) SaveState.save.checkPoints = new System.Collections.Generic.Dictionary<string, int>();
        // A blue line from worldPos toward worldPos + forward marks the point stored as this
        // scene's checkpoint.
        if (SaveState.save.checkPoints.ContainsKey(SaveState.GetSceneName()) && SaveState.save.checkPoints[SaveState.GetSceneName()] == GetInstanceID())
        {
            //then show arrow
            Gizmos.color = Color.blue;
            
            Gizmos.DrawWireSphere(worldPos + forward, 0.25f);
            Gizmos.DrawLine(worldPos + forward, worldPos);
        }

    }

    [Button]
    public void SnapToSurface()
    {
        // Casts down up to 500 units from the cached worldPos, not the current transform, and
        // lifts the point one unit above the hit before re-caching.
        if (Physics.Raycast(worldPos, -Vector3.up, out var hit, 500))
        {
            transform.position = hit.point + new Vector3(0, 1, 0);
        }

        UpdateWorldPos();
    }

    [Button]
    public void UpdateWorldPos()
    {
        worldPos = transform.position;
        forward = transform.right;
    }

    [Button]
    public void Debug_TestPoint()
    {
        if (activePoint)
        {
            var blue = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            blue.transform.position = worldPos;
            blue.transform.localScale = Vector3.one * 0.6f;
            blue.GetComponent<MeshRenderer>().material.color = Color.blue;

            var red = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            red.transform.position = activePoint.worldPos;
            red.transform.localScale = Vector3.one * 0.4f;
            red.GetComponent<MeshRenderer>().material.color = Color.red;
        }
    }

    [Button]
    public void Debug_AlignViews()
    {
        if (activePoint)
        {
            // The ray starts 0.1 above worldPos and is 0.1 long, so it only hits layerMask ground
            // lying between worldPos and 0.1 units above it.
            if (Physics.Raycast(worldPos + new Vector3(0, 0.1f, 0), -Vector3.up, out var hit, 0.1f, layerMask))
            {
                var pos = hit.point + new Vector3(0,1,0);
                Player.instance.transform.position = pos;
                worldPos = pos;
                activePoint.worldPos = pos;
            }
            else
            {
                Debug.Log("Failed");
            }

            Player.instance.transform.right = forward;
            Player.instance.facingForward = forward;
            if (CameraController.instance)
            CameraController.instance.LookBehind(true);
        }
        else
        {
            // With no active point, this point claims activation instead of aligning.
            SetPointActive();
        }

    }
}
