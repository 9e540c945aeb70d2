/*
 * Hands out the one Theme, built when the class is first used and shared by every caller, plus the
 * cursor and small icon images. Each image getter returns a new Bitmap on every call, so the
 * caller owns it. All three help states give the same question icon.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixledor.Branding;

internal static class ThemeProvider
{
    private static readonly Theme theme = new Theme();

    public static Theme GetTheme()
    {
        return theme;
    }
}

/// <summary>
/// Cursors and the small help, error and warning icons; the icons are the system's.
/// </summary>
internal static class CursorProvider
{
    public static Cursor GetDropFileCursor()
    {
        return Cursors.Hand;
    }

    public static Image GetHelpImage()
    {
        return SystemIcons.Question.ToBitmap();
    }

    public static Image GetHelpHoverImage()
    {
        return SystemIcons.Question.ToBitmap();
    }

    public static Image GetHelpPressedImage()
    {
        return SystemIcons.Question.ToBitmap();
    }

    public static Image GetErrorImage()
    {
        // Scales the system icon to 16 by 16 pixels.
        return new Bitmap(SystemIcons.Error.ToBitmap(), 16, 16);
    }

    public static Image GetWarningImage()
    {
        return new Bitmap(SystemIcons.Warning.ToBitmap(), 16, 16);
    }
}
