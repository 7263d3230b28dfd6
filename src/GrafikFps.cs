// Grafik mulus untuk sampel FPS.

internal class GrafikFps : System.Windows.Forms.Control
{
    /// <summary>
    /// Tambah appends samples oldest first and keeps at most 180 of them.
    /// </summary>
    public System.Collections.Generic.List<double> Sampel = new System.Collections.Generic.List<double>();
    public System.Drawing.Color Warna = Gaya.Baik;
    public string Kosong = "belum ada sampel";

    /// <summary>
    /// Any value is stored as given, with no clamping. The 181st sample drops the oldest, and
    /// Invalidate schedules the repaint.
    /// </summary>
    public void Tambah(double fps)
    {
        Sampel.Add(fps);
        if (Sampel.Count > 180) Sampel.RemoveAt(0);
        Invalidate();
    }
    /// <summary>
    /// After clearing, the next paint shows the Kosong message again.
    /// </summary>
    public void Bersihkan()
    {
        Sampel.Clear();
        Invalidate();
    }

    public GrafikFps()
    {
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        BackColor = Gaya.Kartu;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        System.Drawing.Graphics g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        // The plot area leaves 34 px on the left for axis labels, 6 px on the right and top, and
        // 18 px at the bottom.
        int x = 34;
        int r = Width - 6;
        int atas = 6;
        int bawah = Height - 18;
        // The scale starts at 120. A sample above the running scale raises it to the next multiple
        // of 30, so a peak of 135 gives 150. The result is the largest sample rounded up that way.
        double skala = 120;
        for (int i = 0; i < Sampel.Count; i++)
        {
            if (Sampel[i] > skala) skala = System.Math.Ceiling(Sampel[i] / 30.0) * 30.0;
        }
        // The scale never exceeds 240. Points above it are pinned to the top edge further down.
        if (skala > 240) skala = 240;
        for (int i = 0; i <= 4; i++)
        {
            // Five gridlines are drawn at 0, 25, 50, 75 and 100 % of the height. With a scale of
            // 150 the labels read 0, 37, 75, 112 and 150, because of integer truncation.
            float y = bawah - (bawah - atas) * i / 4F;
            using (System.Drawing.Pen pena = new System.Drawing.Pen(Gaya.GarisRedup)) g.DrawLine(pena, x, y, r, y);
            using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(160, Gaya.Redup)))
            {
                string label = ((int)(skala * i / 4.0)).ToString();
                System.Drawing.SizeF ukuran = g.MeasureString(label, Gaya.Mono);
                // Each label is right-aligned 6 px left of the axis and centred vertically on its
                // gridline.
                g.DrawString(label, Gaya.Mono, teks, x - 6 - ukuran.Width, y - ukuran.Height / 2);
            }
        }
        using (System.Drawing.Pen pena = new System.Drawing.Pen(Gaya.GarisRedup)) g.DrawLine(pena, x, atas, x, bawah);
        // DrawLines needs at least two points, so with zero or one sample only the grid and the
        // Kosong text are drawn.
        if (Sampel.Count < 2)
        {
            using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(150, Gaya.Redup))) g.DrawString(Kosong, Gaya.IsiKecil, teks, x + 8, atas + 6);
            base.OnPaint(e);
            return;
        }
        System.Drawing.PointF[] titik = new System.Drawing.PointF[Sampel.Count];
        for (int i = 0; i < Sampel.Count; i++)
        {
            float px = x + (r - x) * (float)i / (Sampel.Count - 1);
            float py = bawah - (float)(Sampel[i] / skala) * (bawah - atas);
            // Max keeps a point from going above atas (a smaller y is higher), so a value above
            // the capped scale draws along the top edge.
            titik[i] = new System.Drawing.PointF(px, System.Math.Max(atas, py));
        }
        // The points close down to the bottom corners so the translucent fill (alpha 52) covers
        // the area under the line.
        System.Drawing.PointF[] area = new System.Drawing.PointF[titik.Length + 2];
        System.Array.Copy(titik, area, titik.Length);
        area[titik.Length] = new System.Drawing.PointF(r, bawah);
        area[titik.Length + 1] = new System.Drawing.PointF(x, bawah);
        using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(52, Warna))) g.FillPolygon(kuas, area);
        using (System.Drawing.Pen pena = new System.Drawing.Pen(Warna, 1.8F)) { pena.LineJoin = System.Drawing.Drawing2D.LineJoin.Round; g.DrawLines(pena, titik); }
        base.OnPaint(e);
    }
}
