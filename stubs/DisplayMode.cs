// Stand-in for DisplayMode.RefreshRate, which MonoGame's DisplayMode lacks: it reports 0, an unknown
// rate, so that MyGame falls back to 60 frames a second.
namespace Microsoft.Xna.Framework.Graphics
{
    public static class DisplayModeRefreshRate
    {
        extension(DisplayMode mode)
        {
            public int RefreshRate => 0;
        }
    }
}
