// The story data loader's settings: devFunc is the build's dev mode (0: the dev demo)
public static class JSONAdventureLoader
{
    public static int devFunc;
}
