/*
 * Draws a tab whose left and right sides are slanted curves joined by a flat top. BuildPath traces
 * the open outline, sized from the tab height and widened by tabCurveStyle on both sides. Render
 * closes a copy of that outline and fills it with topColor when selected or bottomColor otherwise,
 * then outlines it in focusColor. A selected tab gets no bottom border, so it can blend into the
 * area below.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;

#region DefaultDrawing

internal sealed class SlantedTabRenderer : ShapeRendererBase
{
    /// <summary>
    /// Overhang past 0 and Width on each side; with 4, the path spans from -4 to Width + 4.
    /// </summary>
    private float tabCurveStyle = 4;

    public SlantedTabRenderer() { }

    public GraphicsPath CreatePath(SizeF tabSize)
    {
        GraphicsPath myPath = new GraphicsPath();
        BuildPath(myPath, tabSize);
        return myPath;
    }

    public void BuildPath(GraphicsPath myPath, SizeF tabSize)
    {
        // The offsets are whole-pixel fractions of the height; for a height of 24 they are tenDeg
        // 16, eightDeg 3, sixDeg 4 and fourDeg 6, so each side spans 16 pixels horizontally.
        float tenDeg = (float)Math.Floor((decimal)tabSize.Height * 2 / 3);
        float eightDeg = (float)Math.Floor((decimal)tabSize.Height * 1 / 8);
        float sixDeg = (float)Math.Floor((decimal)tabSize.Height * 1 / 6);
        float fourDeg = (float)Math.Floor((decimal)tabSize.Height * 1 / 4);

        // With a width of 100 and a height of 24, the left curve climbs from -4 to 12, the top
        // line runs from 12 to 88, and the right curve falls from 88 to 104.
        float start = -1 * tabCurveStyle;
        float end = tabCurveStyle + tabSize.Width;

        //left side
        myPath.AddCurve(new PointF[] { 
            new PointF(start, tabSize.Height),                          //start
            new PointF(start + sixDeg, tabSize.Height - eightDeg),      //control point
            new PointF(start + tenDeg - fourDeg, eightDeg),             //control point
            new PointF(start + tenDeg, 0)                               //end
        });

        //line
        myPath.AddLine(start + tenDeg, 0, end - tenDeg, 0);

        //right side
        myPath.AddCurve(new PointF[] {
            new PointF(end - tenDeg, 0),                                //start
            new PointF(end - tenDeg + fourDeg, 0 + eightDeg),           //control point
            new PointF(end - sixDeg, tabSize.Height - eightDeg),        //control point
            new PointF(end, tabSize.Height)                             //end
        });
    }

    public override void Render(
        Color topColor,
        Color bottomColor,
        Color bevelColor,
        Color bevelHighlightColor,
        Color focusColor,
        bool selected,
        DockStyle ds,
        Graphics g,
        SizeF size)
    {

        GraphicsPath myPath = CreatePath(size);

        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

        Brush tabBrush = null;
        Pen pen = null;

        // The path from CreatePath is open along the bottom. The clone is closed so the fill, and
        // the unselected outline, include the bottom edge, while the original stays open for the
        // selected outline.
        GraphicsPath tabPath = (GraphicsPath)myPath.Clone();
        tabPath.CloseFigure();

        if (selected)
        {
            pen = new Pen(topColor);
            // Paints a topColor line along the bottom edge, inset 2 pixels from each end of the
            // path's span.
            g.DrawLine(pen, new PointF(-1 * tabCurveStyle + 2, size.Height), new PointF(size.Width + tabCurveStyle - 2, size.Height));
            g.DrawLine(pen, new PointF(-1 * tabCurveStyle + 2, size.Height), new PointF(size.Width + tabCurveStyle - 2, size.Height));
            g.DrawLine(pen, new PointF(-1 * tabCurveStyle + 2, size.Height), new PointF(size.Width + tabCurveStyle - 2, size.Height));
            pen.Dispose();

        }

        if (selected)
        {
            tabBrush = new SolidBrush(topColor);
        }
        else
        {
            tabBrush = new SolidBrush(bottomColor);
        }

        g.FillPath(tabBrush, tabPath); //fill the tab
        tabBrush.Dispose();

        // A selected tab is outlined with the open path so no border runs along its bottom, while
        // an unselected tab gets the full closed outline.
        pen = new Pen(focusColor);
        if (selected)
        {
            g.DrawPath(pen, myPath);
        }
        else
        {
            g.DrawPath(pen, tabPath);
        }

        // The pens, brush and both paths are disposed here; the caller's Graphics is kept and left
        // with AntiAlias smoothing.
        pen.Dispose();
        tabPath.Dispose();
        myPath.Dispose();
    }
}
#endregion DefaultDrawing
