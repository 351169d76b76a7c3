using UnityEngine;

// A place the player rests at: the level, region and moon snail shell (or world point) it respawns the player from
public class PlayerCheckPoint : MonoBehaviour
{
    public Level level;
    public string region;
    public int mssIndex = -1;
    public int worldIndex;
    public bool useMoonJellyport;
}
