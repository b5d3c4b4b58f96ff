/*
 * A tool strip button draws one vertical green bar per named axis, with each bar's height equal to
 * its value clamped to 0..1. A red cross is drawn when no update has arrived for over a second.
 * Both SetValues overloads ignore arrays of the wrong length, clamp the values, record the time
 * and invalidate the control so it repaints. Every value starts at 0.5, and the cross shows until
 * the first update.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls
{
    public class AxisDisplay : ToolStripButton
    {
        char[] _names;
        double[] _values;
        DateTime _update_last;

        public void SetValues(float[] values)
        {
            // An array whose length differs from the name count is dropped silently and leaves the
            // previous values shown.
            if (values.Length != _names.Length) return;

            for (int i = 0; i < _names.Length; i++)
            {
                // Clamps to 0..1: 1.3 becomes 1.0 and -0.2 becomes 0.
                _values[i] = Math.Min(1.0f, Math.Max(0.0f, values[i]));
            }
            _update_last = DateTime.Now;
            this.Invalidate();
        }

        public void SetValues(double[] values)
        {
            if (values.Length != _names.Length) return;

            for (int i = 0; i < _names.Length; i++)
            {
                _values[i] = Math.Min(1.0f, Math.Max(0.0f, values[i]));
            }
            _update_last = DateTime.Now;
            this.Invalidate();
        }

        public AxisDisplay(char[] names)
        {
            _names = names;

            _values = new double[names.Length];
            for (int i = 0; i < _names.Length; i++)
            {
                _values[i] = 0.5f;
            }

            // MinValue makes the first paint count as stale, so the cross is drawn before any data
            // arrives.
            _update_last = DateTime.MinValue;
        }

        void DrawIndicator(Graphics g)
        {
            if (_names.Length == 0) return;
            Rectangle border_rect = new Rectangle(1, 2, this.Size.Width - 2, this.Size.Height - 4);

            // Each axis gets an equal column; with 4 axes each gets a quarter of the border width.
            // The pen, centred on its column, is 2 px narrower than the column to leave a gap.
            float width_percent = 1.0f / _names.Length;

            Pen pen_gray = new Pen(Color.Gray, (border_rect.Width * width_percent) - 2);
            Pen pen_color = new Pen(Color.LimeGreen, (border_rect.Width * width_percent) - 2);

            for (int i = 0; i < _names.Length; i++)
            {
                // Column centre: with width 80 and 4 axes the columns are 20 wide, and the centres
                // fall at 10, 30, 50 and 70.
                int pos_x = (int)Math.Round(border_rect.Width * width_percent * (i + 0.5f));
                // The bar runs from just below the border up to height*(1-value) plus Y; with
                // height 20, Y 2 and value 0.5 the top is at 12.
                g.DrawLine(pen_color, pos_x + border_rect.X, border_rect.Bottom + 1, pos_x + border_rect.X, (border_rect.Height - (int)Math.Round(border_rect.Height * _values[i])) + border_rect.Y);
            }
            pen_gray.Dispose();
            pen_color.Dispose();

            // The staleness check only runs during a paint, so the cross appears on the next
            // repaint after updates stop.
            if ((DateTime.Now - _update_last).TotalSeconds > 1)
            {
                int padding = 4;
                using (Pen pen_red = new Pen(Color.Red, 2))
                {
                    g.DrawLine(pen_red, border_rect.X + padding, border_rect.Y + padding, border_rect.Width - padding, border_rect.Height - padding);
                    g.DrawLine(pen_red, border_rect.Width - padding, border_rect.Y + padding, border_rect.X + padding, border_rect.Height - padding);
                }
            }
        }

        private void DrawTextInfo(Graphics g, string textLine1, string textLine2)
        {
            Font font = new Font("Consolas", 7.5f);

            // The text starts at x equal to the control height, leaving a square area on the left.
            g.DrawString(textLine1, font, new SolidBrush(this.ForeColor), this.Size.Height, 2);
            g.DrawString(textLine2, font, new SolidBrush(this.ForeColor), this.Size.Height, this.Size.Height / 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawIndicator(e.Graphics);
        }
    }
}
