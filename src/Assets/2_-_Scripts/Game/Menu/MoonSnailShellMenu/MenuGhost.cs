using UnityEngine;

// The ghost the MSS menu spawns for its teleport panel.
public class MenuGhost : MonoBehaviour
{
    public TeleportPanel teleportPanel;
}
