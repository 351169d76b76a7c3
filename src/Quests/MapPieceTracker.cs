// Which pieces of the map the player has placed, kept in the save file
public class MapPieceTracker
{
    /// <summary>
    /// Holds no state of its own: every property below reads or writes CrabFile.current when it is
    /// used, so it follows whichever file is current.
    /// </summary>
    public static MapPieceTracker main = new MapPieceTracker();

    public bool flotsam
    {
        get
        {
            return CrabFile.current.GetBool("mapFlotsam");
        }
        set
        {
            CrabFile.current.SetBool("mapFlotsam", value);
        }
    }

    public bool pagurus
    {
        get
        {
            return CrabFile.current.GetBool("mapPagurus");
        }
        set
        {
            CrabFile.current.SetBool("mapPagurus", value);
        }
    }

    public bool grove
    {
        get
        {
            return CrabFile.current.GetBool("mapGrove");
        }
        set
        {
            CrabFile.current.SetBool("mapGrove", value);
        }
    }

    /// <summary>
    /// Stored as an int under its own key, apart from the three flags above.
    /// </summary>
    public int currentMapIndex
    {
        get
        {
            return CrabFile.current.GetInt("currentMapIndex");
        }
        set
        {
            CrabFile.current.SetInt("currentMapIndex", value);
        }
    }
}
