// Stand-in for Beebyte Obfuscator (Beebyte.Obfuscator.SkipAttribute): marks a member the obfuscator leaves alone; there is no obfuscation here.
namespace Beebyte.Obfuscator
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public sealed class SkipAttribute : System.Attribute { }
}
