/*
 * Design-time designer for YaTabPage. Initialize keeps a reference to the page.
 * PreFilterProperties replaces the page's Text in the property grid with this designer's Text.
 * That setter sets the page text and tells the parent YaTabControl that a tab's text changed.
 * OnPaintAdornments draws a dashed outline so the page stays visible while it is edited.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using LorriMex.Utilities.UI.Controls;

namespace LorriMex.Utilities.UI.Controls.Design
{
  /// <summary>
  /// Design-time support for YaTabPage.
  /// </summary>
  public class YaTabPageDesigner : ScrollableControlDesigner
  {
    /// <summary>
    /// Set in Initialize from the component being designed.
    /// </summary>
    YaTabPage yaTabPage;

    public YaTabPageDesigner()
    {
    }
    public string Text
    {
      get
      {
        return yaTabPage.Text;
      }
      set
      {
        String currentValue = yaTabPage.Text;

        //
        // Update new string
        //
        yaTabPage.Text = value;

        //
        // Notify a change in property
        //
        IComponentChangeService changeSvc = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
        // The parent is told only when the host supplies IComponentChangeService and the page's
        // direct parent is a YaTabControl.
        if (changeSvc != null)
        {
          YaTabControl yaTabControl = yaTabPage.Parent as YaTabControl;
          if (yaTabControl != null)
            yaTabControl.NotifyTabTextChanged(yaTabControl.GetTabEventArgs());
        }
      }
    }
    protected override void OnPaintAdornments(PaintEventArgs pea)
    {
      base.OnPaintAdornments (pea);

      using (Pen p = new Pen(SystemColors.ControlDark, 1f))
      {
        p.DashStyle = DashStyle.Dash;

        // DrawRectangle covers width+1 by height+1 pixels, so the -1 keeps the right and bottom
        // edges inside the page. For example, a 200x100 page gets a rectangle spanning pixels
        // 0–199 by 0–99.
        pea.Graphics.DrawRectangle(p, 0, 0, yaTabPage.Width-1, yaTabPage.Height-1);
      }
    }

    public override void Initialize(IComponent component)
    {
      yaTabPage = component as YaTabPage;

      if (yaTabPage == null)
        DisplayError(new Exception("Initialize requires an YaTabPage type component"));

      base.Initialize (component);
    }

    protected override void PreFilterProperties(IDictionary properties)
    {
      base.PreFilterProperties (properties);

      // The new descriptor is bound to this designer's Text property and keeps the original's
      // attributes. Property-grid reads and writes of Text then run through the getter and setter
      // above.
      properties["Text"] = TypeDescriptor.CreateProperty(typeof(YaTabPageDesigner),
        (PropertyDescriptor)properties["Text"]);
    }
  }
}
