/*
 * Gives the expander button of a collapsible box the current theme's expand images when open is
 * true and its collapse images otherwise.
 */
using Ixledor.UiElements;
using Ixledor.Branding;

/// <summary>
/// A collapsible box that uses the theme's list expand and collapse images.
/// </summary>
internal sealed class ThemedExpanderBox : CollapsibleBox {
    protected override void setExpanderImages(bool open) {
        if (open) {
            Theme t = ThemeProvider.GetTheme();
            this.bttnExpander.RestImage = t.ListExpandDefault;
            this.bttnExpander.PressedImage = t.ListExpandDown;
            this.bttnExpander.HoverImage = t.ListExpandOver;
            this.bttnExpander.Image = t.ListExpandDefault;
            return;
        }
        // Reached only when open is false; the early return above keeps the two image sets from
        // both being applied.
        Theme v = ThemeProvider.GetTheme();
        this.bttnExpander.RestImage = v.ListCollapseDefault;
        this.bttnExpander.PressedImage = v.ListCollapseDown;
        this.bttnExpander.HoverImage = v.ListCollapseOver;
        this.bttnExpander.Image = v.ListCollapseDefault;
    }
}
