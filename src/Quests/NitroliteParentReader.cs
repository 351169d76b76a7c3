// The zones of the story the map pieces belong to
public class NitroliteParentReader
{
    public enum ProgressionZone { None, IceBridge, Crag, Raycaster }
}
