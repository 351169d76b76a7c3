// The keys of the values skills set on a shell.
public static class ValueKeys
{
    public const string KNOCKBACK_DEFAULT = "KnockbackDefault";
}
