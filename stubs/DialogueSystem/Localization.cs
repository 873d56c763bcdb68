// Stand-in for the Pixel Crushers Localization namespace (not the real library): the game only names it in a using alias.
namespace PixelCrushers.Localization
{
    internal static class Placeholder
    {
    }
}
