/*
 * Lays out controls as a single-column list of auto-sized rows and draws a border around each
 * cell. Add appends a row. When Sorted is true, it finds the first row whose control compares at
 * or above the new one, shifts the later controls down a row, and places the new control there.
 * Remove shifts the rows below up and drops the last row. Update moves a control whose sort key
 * has changed. Clear removes controls until none remain. Controls are located by cell position
 * through GetAnyControlAt.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Ixledor.UiElements
{
    public class ListPanel : TableLayoutPanel
    {
        /// <summary>
        /// Read on every cell paint. Changing it does not invalidate the panel.
        /// </summary>
        public Color BorderColor = Color.Black;

        private bool sorted = true;

        public ListPanel()
        {
            this.DoubleBuffered = true;
            this.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            this.ColumnCount = 1;
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.CellPaint += new TableLayoutCellPaintEventHandler(ListPanel_CellPaint);
        }

        void ListPanel_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            Rectangle r = e.CellBounds;

            // A width-0 pen draws a 1-pixel line. The last row and column are shrunk by one so
            // their bottom and right lines stay inside the panel.
            using (Pen p = new Pen(BorderColor, 0))
            {
                p.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

                if (e.Row == RowCount - 1) r.Height -= 1;
                if (e.Column == ColumnCount - 1) r.Width -= 1;

                e.Graphics.DrawRectangle(p, r);
            }
        }

        public bool Sorted
        {
            get { return this.sorted; }
            set { this.sorted = value; }
        }

        /// <summary>
        /// Example: the rows hold "b" and "d", and "c" is added. newrow is 2, the loop breaks at
        /// i=1 because "c" is less than "d", "d" moves to row 2, and "c" takes row 1. With no
        /// break, i equals newrow and the control is simply appended. Controls that do not
        /// implement IComparable are skipped in the comparison.
        /// </summary>
        public void Add(Control control)
        {
            int newrow = AddRow();
            if (Sorted)
            {
                int i;
                for (i = 0; i < newrow; i++)
                {
                    Control c = ListPanel.GetAnyControlAt(this, 0, i);
                    IComparable former = c as IComparable;
                    IComparable latter = control as IComparable;
                    if (former == null || latter == null) continue;
                    if (latter.CompareTo(former) < 1) break;
                }
                if (newrow > 0)
                    for (int j = newrow - 1; j >= i; j--)
                    {
                        Control c = ListPanel.GetAnyControlAt(this, 0, j);
                        if (c != null) this.SetCellPosition(c, new TableLayoutPanelCellPosition(0, j + 1));
                    }
                newrow = i;
            }
            this.Controls.Add(control, 0, newrow);
        }

        /// <summary>
        /// Returns the index of the new row, which is the old RowCount, and gives it an AutoSize
        /// style.
        /// </summary>
        private int AddRow()
        {
            int pos = RowCount;
            RowCount += 1;
            RowStyle r = new RowStyle(SizeType.AutoSize);
            RowStyles.Add(r);
            return pos;
        }

        /// <summary>
        /// Scans every child and returns the first one at that cell, or null if the cell is empty.
        /// </summary>
        public static Control GetAnyControlAt(TableLayoutPanel panel, int col, int row)
        {
            bool found = false;
            Control ret = null;
            foreach (Control c in panel.Controls)
            {
                TableLayoutPanelCellPosition p = panel.GetCellPosition(c);
                if (p.Column == col)
                {
                    if (panel.GetCellPosition(c).Row == row)
                    {
                        ret = c;
                        found = true;
                        break;
                    }
                }
            }
            if (found) { return ret; }
            else { return null; }
        }

        /// <summary>
        /// A control that is not in the panel has row -1 and nothing happens. Otherwise the rows
        /// below move up one, then the now-empty last row and its style are removed.
        /// </summary>
        public void Remove(Control control)
        {
            int r = GetRow(control);
            if (r > -1)
            {
                this.Controls.Remove(control);
                for (int i = r + 1; i < RowCount; i++)
                {
                    Control c = ListPanel.GetAnyControlAt(this, 0, i);
                    if (c != null) this.SetCellPosition(c, new TableLayoutPanelCellPosition(0, i - 1));
                }
                RowCount -= 1;
                RowStyles.RemoveAt(RowCount);
            }
        }

        /// <summary>
        /// Example: the rows are "a", "d" and "x", and the last control's key changes to "b". Going
        /// upward, "b" sorts before "d", so they swap and r becomes 1; "a" stays. Going downward,
        /// "b" does not sort after "d", so the order ends as a, b, d.
        /// </summary>
        public void Update(Control control)
        {
            int r = GetRow(control);
            if (r > -1)
            {
                if (r > 0)
                    for (int i = r - 1; i >= 0; i--)
                    {
                        Control c = ListPanel.GetAnyControlAt(this, 0, i);
                        IComparable former = c as IComparable;
                        IComparable latter = control as IComparable;
                        if (former == null || latter == null) continue;
                        if (latter.CompareTo(former) < 0)
                        {
                            SetCellPosition(c, new TableLayoutPanelCellPosition(0, i + 1));
                            SetCellPosition(control, new TableLayoutPanelCellPosition(0, i));
                            r = i;
                        }
                    }
                if (r < RowCount)
                    for (int i = r + 1; i < RowCount; i++)
                    {
                        Control c = ListPanel.GetAnyControlAt(this, 0, i);
                        IComparable former = c as IComparable;
                        IComparable latter = control as IComparable;
                        if (former == null || latter == null) continue;
                        if (latter.CompareTo(former) > 0)
                        {
                            SetCellPosition(c, new TableLayoutPanelCellPosition(0, i - 1));
                            SetCellPosition(control, new TableLayoutPanelCellPosition(0, i));
                            r = i;
                        }
                    }
            }
        }

        /// <summary>
        /// Each Remove call takes Controls[0] and shrinks RowCount, so the panel ends with zero
        /// rows.
        /// </summary>
        public void Clear()
        {
            while (this.Controls.Count > 0) Remove(Controls[0]);
        }
    }
}
