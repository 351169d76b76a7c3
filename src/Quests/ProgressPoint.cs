// Where the player is in the story, and the map pieces found and placed, kept in the save file
public static class ProgressPoint
{
    public static NitroliteParentReader.ProgressionZone currentProgressZone
    {
        get
        {
            return (NitroliteParentReader.ProgressionZone)CrabFile.current.GetInt("progressZone");
        }
        set
        {
            CrabFile.current.SetInt("progressZone", (int)value);
        }
    }

    // Counted up by MapPieceItem when a piece is picked up
    public static int foundMapPieces { get { return CrabFile.current.GetInt("MapPiecesUnlocked"); } }

    public static int placedMapPieces
    {
        get
        {
            return CrabFile.current.GetInt("placedMapPieces");
        }
        set
        {
            CrabFile.current.SetInt("placedMapPieces", value);
        }
    }

    public static int UnplacedMapPieces()
    {
        return foundMapPieces - placedMapPieces;
    }
}
