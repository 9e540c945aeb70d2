/*
 * A page of a YaTabControl. It always docks to fill its parent and keeps an image index for the
 * tab control to use. Its child collection is replaced with TabPageControls, which rejects null
 * and any nested YaTabPage.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LorriMex.Utilities.UI.Controls.Design;

namespace LorriMex.Utilities.UI.Controls
{
  /// <summary>
  /// Represents a tab page in an owner-draw tab control.
  /// </summary>
  [Designer(typeof(YaTabPageDesigner))]
  public class YaTabPage : ContainerControl
  {
    private int imageIndex;

    /// <summary>
    /// Constructor.
    /// </summary>
    public YaTabPage()
    {
      Dock = DockStyle.Fill;
      // Starts at -1 until an index is set. The setter stores any value without checking it.
      imageIndex = -1;
    }

    /// <summary>
    /// Gets/sets the image index for the tab control.
    /// The tab control must have an image list attached.
    /// </summary>
    public int ImageIndex 
    {
      get 
      {
        return imageIndex;
      }
      set 
      {
        imageIndex = value;
      }
    }

    /// <summary>
    /// Created by CreateControlsInstance. The constructor only accepts a YaTabPage as owner.
    /// </summary>
    public sealed class TabPageControls : Control.ControlCollection
    {
      public TabPageControls(Control owner) : base(owner)
      {
        if (owner == null)
        {
          throw new ArgumentNullException("value", "owner cannot be null");
        }
        if (!(owner is YaTabPage))
        {
          throw new ArgumentException("invalid control type", "value");
        }
      }

      public override void Add(Control value)
      {
        if (value == null)
        {
          throw new ArgumentNullException("value", "control cannot be null");
        }
        // Rejects a tab page placed inside another tab page. Any other control is added normally.
        if (value is YaTabPage)
        {
          throw new ArgumentException("invalid control type", "value");
        }

        base.Add (value);
      }
    }

    public override DockStyle Dock
    {
      get
      {
        return base.Dock;
      }
      set
      {
        // The assigned value is ignored. Together with the constructor, this keeps the page at
        // Fill whatever the designer or code sets.
        base.Dock = DockStyle.Fill;
      }
    }

    public override String Text
    {
      get
      {
        return base.Text;
      }
      set
      {
        base.Text = value;
      }
    }

    protected override Control.ControlCollection CreateControlsInstance()
    {
      // ContainerControl calls this to build the Controls collection, so every child added to the
      // page goes through TabPageControls.Add.
      return new YaTabPage.TabPageControls(this);
    }
  }
}
