// The kinds of shell a ShellStats can be
public static class ShellClass
{
    public static class DefaultShellVariables
    {
        public enum itemTypes { DEFAULT, KNIGHT }
    }
}
