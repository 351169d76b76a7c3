// Data kept across scenes for the whole run.
public static class PersistentDataManager
{
    // The two-beers run: story scenes replay on every scene load instead of setting their progress.
    public static bool twoBeersMode;
}
