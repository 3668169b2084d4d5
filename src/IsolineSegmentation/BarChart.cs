/*
 * Shows an array of numbers as vertical bars rising from the bottom edge. SetData stores the array
 * and asks for a repaint, and OnPaint sizes each bar by the magnitude of its value, so a negative
 * value draws like a positive one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IsolineSegmentation
{
    /// <summary>
    /// Draws its data as bars, scaled so that the largest magnitude fills the height.
    /// </summary>
    public class BarChart : Control
    {
        private double[] data;

        public BarChart()
        {
            // ResizeRedraw repaints on every resize, because bar widths and heights are taken from
            // the client size.
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public void SetData(double[] data)
        {
            this.data = data;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (data == null || data.Length == 0)
                return;
            double max = 0;
            foreach (double d in data)
                max = Math.Max(max, Math.Abs(d));
            // An all-zero array would divide by zero below, so nothing is drawn.
            if (max == 0)
                return;
            float width = (float)this.ClientSize.Width / data.Length;
            for (int i = 0; i < data.Length; i++)
            {
                float height = (float)(Math.Abs(data[i]) / max * this.ClientSize.Height);
                // Each bar is one pixel narrower than its slot, to leave a gap, but never under
                // one pixel. For example, data {2, -4} at 100 pixels high gives heights 50 and
                // 100.
                e.Graphics.FillRectangle(Brushes.SteelBlue, i * width, this.ClientSize.Height - height, Math.Max(width - 1, 1), height);
            }
        }
    }
}
