// where the player is in the story, and the map pieces found and placed, kept in the save file
public static class ProgressPoint
{
    public static NitroliteParentReader.ProgressionZone currentProgressZone
    {
        get => (NitroliteParentReader.ProgressionZone)CrabFile.current.GetInt("progressZone");
        set => CrabFile.current.SetInt("progressZone", (int)value);
    }

    // counted up by MapPieceItem when a piece is picked up
    public static int foundMapPieces => CrabFile.current.GetInt("MapPiecesUnlocked");
    public static int placedMapPieces { get => CrabFile.current.GetInt("placedMapPieces"); set => CrabFile.current.SetInt("placedMapPieces", value); }

    public static int UnplacedMapPieces() => foundMapPieces - placedMapPieces;
}
