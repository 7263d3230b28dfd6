// Ikon bergaya garis, digambar langsung agar tidak bergantung pada aset gambar.

internal static class Ikon
{
    /// <summary>
    /// The shape is picked by an exact, case-sensitive string match. A null or unknown jenis falls
    /// through to the final info mark. All coordinates are fractions of r computed with integer
    /// division, so shapes scale with r, and very small rectangles collapse some parts to zero.
    /// </summary>
    public static void Draw(System.Drawing.Graphics g, string jenis, System.Drawing.Rectangle r, System.Drawing.Color c)
    {
        // The stroke width is one twelfth of the width but at least 1.4: a 19 px icon gets about
        // 1.58, and a 14 px icon gets 1.4.
        float ketebalan = System.Math.Max(1.4F, r.Width / 12F);
        // One round-capped pen draws every outline. Filled dots and the bolt use a separate brush
        // of the same colour.
        using (System.Drawing.Pen pena = new System.Drawing.Pen(c, ketebalan))
        {
            pena.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            pena.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            pena.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
            int x = r.X;
            int y = r.Y;
            int w = r.Width;
            int t = r.Height;
            if (jenis == "cpu")
            {
                // The body is inset by a fifth on each side. At w 19 that is a 3 px offset,
                // leaving a box 12 wide.
                System.Drawing.Rectangle kotak = new System.Drawing.Rectangle(x + w / 5, y + t / 5, w - w * 2 / 5, t - t * 2 / 5);
                g.DrawRectangle(pena, kotak);
                // Three pins per side sit at the box's quarter points and run from the box edge
                // out to the edge of r.
                for (int i = 1; i <= 3; i++)
                {
                    int tengahX = kotak.X + kotak.Width * i / 4;
                    int tengahY = kotak.Y + kotak.Height * i / 4;
                    g.DrawLine(pena, tengahX, y, tengahX, kotak.Y);
                    g.DrawLine(pena, tengahX, kotak.Bottom, tengahX, y + t);
                    g.DrawLine(pena, x, tengahY, kotak.X, tengahY);
                    g.DrawLine(pena, kotak.Right, tengahY, x + w, tengahY);
                }
            }
            else if (jenis == "ram")
            {
                // The board takes the middle half of the height. Each of the four dividers, at
                // fifths of the width, draws a line inside the board, inset 3 px at both ends, and
                // a leg from the board's bottom to the bottom of r.
                System.Drawing.Rectangle papan = new System.Drawing.Rectangle(x, y + t / 4, w, t / 2);
                g.DrawRectangle(pena, papan);
                for (int i = 1; i <= 4; i++)
                {
                    int tengah = papan.X + papan.Width * i / 5;
                    g.DrawLine(pena, tengah, papan.Y + 3, tengah, papan.Bottom - 3);
                    g.DrawLine(pena, tengah, papan.Bottom, tengah, y + t);
                }
            }
            else if (jenis == "gpu")
            {
                // Two circles, each half the board's height across, sit at one sixth and six
                // tenths of the width. A single leg drops from a quarter of the width.
                System.Drawing.Rectangle papan = new System.Drawing.Rectangle(x, y + t / 5, w, t - t * 2 / 5);
                g.DrawRectangle(pena, papan);
                g.DrawEllipse(pena, papan.X + papan.Width / 6, papan.Y + papan.Height / 4, papan.Height / 2, papan.Height / 2);
                g.DrawEllipse(pena, papan.X + papan.Width * 6 / 10, papan.Y + papan.Height / 4, papan.Height / 2, papan.Height / 2);
                g.DrawLine(pena, x + w / 4, papan.Bottom, x + w / 4, y + t);
            }
            else if (jenis == "gauge")
            {
                // Both axes of the arc use w, so it stays circular even in a non-square rectangle.
                // The sweep from 160 to 380 degrees leaves the bottom open. A needle points
                // up-right from a 4 px hub.
                g.DrawArc(pena, x, y + t / 6, w, w, 160, 220);
                g.DrawLine(pena, x + w / 2, y + t * 3 / 5, x + w * 3 / 4, y + t / 3);
                using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(c)) g.FillEllipse(kuas, x + w / 2 - 2, y + t * 3 / 5 - 2, 4, 4);
            }
            else if (jenis == "pulse")
            {
                // The six points trace a flat run, a spike up, a dip down and a return to
                // mid-height.
                System.Drawing.Point[] titik = new System.Drawing.Point[] { new System.Drawing.Point(x, y + t * 2 / 3), new System.Drawing.Point(x + w / 5, y + t * 2 / 3), new System.Drawing.Point(x + w * 3 / 10, y + t / 5), new System.Drawing.Point(x + w * 5 / 10, y + t * 4 / 5), new System.Drawing.Point(x + w * 7 / 10, y + t / 2), new System.Drawing.Point(x + w, y + t / 2) };
                g.DrawLines(pena, titik);
            }
            else if (jenis == "drive")
            {
                // The slot is split by a horizontal middle line and has a short 3 px dash near its
                // lower-left corner.
                System.Drawing.Rectangle papan = new System.Drawing.Rectangle(x, y + t / 4, w, t / 2);
                g.DrawRectangle(pena, papan);
                g.DrawLine(pena, papan.X, papan.Y + papan.Height / 2, papan.Right, papan.Y + papan.Height / 2);
                g.DrawLine(pena, papan.X + 3, papan.Bottom - 4, papan.X + 6, papan.Bottom - 4);
            }
            else if (jenis == "target")
            {
                // A circle is inset by an eighth on each side. Four ticks bridge the gap from the
                // edge of r to the circle, and a 4 px dot marks the centre.
                g.DrawEllipse(pena, x + w / 8, y + t / 8, w - w / 4, t - t / 4);
                using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(c)) g.FillEllipse(kuas, x + w / 2 - 2, y + t / 2 - 2, 4, 4);
                g.DrawLine(pena, x + w / 2, y, x + w / 2, y + t / 8);
                g.DrawLine(pena, x + w / 2, y + t - t / 8, x + w / 2, y + t);
                g.DrawLine(pena, x, y + t / 2, x + w / 8, y + t / 2);
                g.DrawLine(pena, x + w - w / 8, y + t / 2, x + w, y + t / 2);
            }
            else if (jenis == "clock")
            {
                // The hands run from the centre up to a quarter of the height and right to three
                // quarters of the width.
                g.DrawEllipse(pena, x + w / 12, y + t / 12, w - w / 6, t - t / 6);
                g.DrawLine(pena, x + w / 2, y + t / 2, x + w / 2, y + t / 4);
                g.DrawLine(pena, x + w / 2, y + t / 2, x + w * 3 / 4, y + t / 2);
            }
            else if (jenis == "restore")
            {
                // The arc sweeps 300 degrees from 30, leaving a 60-degree gap on the right. The
                // two lines form an L-shaped corner at the top-left.
                g.DrawArc(pena, x + w / 10, y + t / 10, w - w / 5, t - t / 5, 30, 300);
                g.DrawLine(pena, x + w / 10, y + t * 3 / 10, x + w / 10, y + t / 10);
                g.DrawLine(pena, x + w / 10, y + t / 10, x + w * 3 / 10, y + t / 10);
            }
            else if (jenis == "game")
            {
                System.Drawing.Rectangle papan = new System.Drawing.Rectangle(x, y + t / 4, w, t / 2);
                // The corner radius is a third of the board height, so the diameter (two thirds)
                // always fits. A cross sits at a quarter of the width and a short dash near three
                // quarters.
                using (System.Drawing.Drawing2D.GraphicsPath path = Gaya.Bulat(papan, papan.Height / 3)) g.DrawPath(pena, path);
                g.DrawLine(pena, papan.X + papan.Width / 4, papan.Y + papan.Height / 2 - 3, papan.X + papan.Width / 4, papan.Y + papan.Height / 2 + 3);
                g.DrawLine(pena, papan.X + papan.Width / 4 - 3, papan.Y + papan.Height / 2, papan.X + papan.Width / 4 + 3, papan.Y + papan.Height / 2);
                g.DrawLine(pena, papan.X + papan.Width * 3 / 4 - 3, papan.Y + papan.Height / 2, papan.X + papan.Width * 3 / 4 + 1, papan.Y + papan.Height / 2);
            }
            else if (jenis == "bolt")
            {
                // The six vertices are filled as one polygon, with no outline stroke.
                System.Drawing.Point[] titik = new System.Drawing.Point[] { new System.Drawing.Point(x + w * 6 / 10, y), new System.Drawing.Point(x + w / 4, y + t * 6 / 10), new System.Drawing.Point(x + w / 2, y + t * 6 / 10), new System.Drawing.Point(x + w * 4 / 10, y + t), new System.Drawing.Point(x + w * 3 / 4, y + t * 4 / 10), new System.Drawing.Point(x + w / 2, y + t * 4 / 10) };
                using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(c)) g.FillPolygon(kuas, titik);
            }
            else if (jenis == "compare")
            {
                // Two horizontal lines at one and two thirds of the height get arrowheads pointing
                // in opposite directions.
                g.DrawLine(pena, x, y + t / 3, x + w, y + t / 3);
                g.DrawLine(pena, x + w, y + t * 2 / 3, x, y + t * 2 / 3);
                g.DrawLine(pena, x + w - w / 5, y + t / 3 - t / 6, x + w, y + t / 3);
                g.DrawLine(pena, x + w - w / 5, y + t / 3 + t / 6, x + w, y + t / 3);
                g.DrawLine(pena, x + w / 5, y + t * 2 / 3 - t / 6, x, y + t * 2 / 3);
                g.DrawLine(pena, x + w / 5, y + t * 2 / 3 + t / 6, x, y + t * 2 / 3);
            }
            else if (jenis == "terminal")
            {
                // A chevron inside the frame points to the midpoint at a quarter of the width.
                System.Drawing.Rectangle papan = new System.Drawing.Rectangle(x, y + t / 5, w, t - t * 2 / 5);
                g.DrawRectangle(pena, papan);
                g.DrawLine(pena, papan.X + 3, papan.Y + papan.Height / 3, papan.X + papan.Width / 4, papan.Y + papan.Height / 2);
                g.DrawLine(pena, papan.X + 3, papan.Y + papan.Height * 2 / 3, papan.X + papan.Width / 4, papan.Y + papan.Height / 2);
            }
            else
            {
                // This default branch draws both "info", which is Gambar's default, and any
                // unmatched name: a circle, a vertical bar through the middle third, and a 3 px
                // dot above the bar.
                g.DrawEllipse(pena, x, y, w - 1, t - 1);
                g.DrawLine(pena, x + w / 2, y + t / 3, x + w / 2, y + t * 2 / 3);
                using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(c)) g.FillEllipse(kuas, x + w / 2 - 1, y + t / 5, 3, 3);
            }
        }
    }
}
