// Stand-in for Popcron Debugger (Popcron.Debugger): named by a `using static` line; no member of it is called.
namespace Popcron
{
    public static class Debugger { }
}
