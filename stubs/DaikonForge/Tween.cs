// Stand-in for the DaikonForge tween library, which the game names only in using lines.
namespace DaikonForge.Tween
{
    internal static class Placeholder { }
}
