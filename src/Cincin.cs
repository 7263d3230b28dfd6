// Kartu cincin persentase dengan dua baris keterangan dan garis riwayat di bagian bawah.

internal class Cincin : System.Windows.Forms.Control
{
    /// <summary>
    /// Judul is drawn small in the Redup colour beside the header icon, and Sub is drawn under it
    /// in the larger KartuJudul font.
    /// </summary>
    public string Judul = "";
    public string Sub = "";
    public string Ket = "";
    /// <summary>
    /// A negative Persen means there is no value: the ring stays a bare track and the centre shows
    /// "-". A value above 100 fills the whole ring, but the centre text still shows the raw number.
    /// </summary>
    public double Persen = -1;
    /// <summary>
    /// Warna colours the header icon, the progress arc, and the history line and its fill.
    /// </summary>
    public System.Drawing.Color Warna = Gaya.Emas;
    public string JenisIkon = "cpu";
    /// <summary>
    /// A side row is drawn only when its title is non-empty. Its value is right-aligned so that it
    /// ends 18 px from the control's right edge.
    /// </summary>
    public string BarisAJudul = "";
    public string BarisANilai = "";
    public string BarisAJudul2 = "";
    public string BarisBJudul = "";
    public string BarisBNilai = "";
    public string BarisBIkon = "drive";
    public string BarisAIkon = "gauge";
    /// <summary>
    /// Oldest sample comes first. When the list is filled only through TambahRiwayat, it holds at
    /// most 60 values in the range 0–100, which matches the fixed scale of 100 used in OnPaint.
    /// </summary>
    public System.Collections.Generic.List<double> Riwayat = new System.Collections.Generic.List<double>();

    /// <summary>
    /// Negative values are dropped, following the same rule as Persen. Larger values are capped, so
    /// adding 130 stores 100. The 61st sample removes index 0. Nothing is invalidated here, so the
    /// caller has to trigger the repaint.
    /// </summary>
    public void TambahRiwayat(double nilai)
    {
        if (nilai < 0) return;
        Riwayat.Add(System.Math.Min(100.0, nilai));
        if (Riwayat.Count > 60) Riwayat.RemoveAt(0);
    }

    public Cincin()
    {
        // ResizeRedraw is needed because the history line and the right-aligned values depend on
        // Width and Height. Double buffering, together with painting only in WM_PAINT, keeps the
        // many layered draws from flickering.
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        BackColor = Gaya.Latar;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        System.Drawing.Graphics g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        // The rectangle is one pixel short on each axis so that the border stroke stays inside the
        // client area.
        System.Drawing.Rectangle kotak = new System.Drawing.Rectangle(0, 0, Width - 1, Height - 1);
        using (System.Drawing.Drawing2D.GraphicsPath jalur = Gaya.Bulat(kotak, 14))
        {
            using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(Gaya.Kartu)) g.FillPath(kuas, jalur);
            using (System.Drawing.Pen pena = new System.Drawing.Pen(Gaya.GarisRedup)) g.DrawPath(pena, jalur);
        }
        Ikon.Draw(g, JenisIkon, new System.Drawing.Rectangle(18, 17, 19, 19), Warna);
        using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(Gaya.Redup)) g.DrawString(Judul, Gaya.Label, teks, 46F, 15F);
        using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(Gaya.Teks)) g.DrawString(Sub, Gaya.KartuJudul, teks, 45F, 29F);

        // Cincin persentase.
        int pusatX = 84;
        // The ring geometry uses fixed pixels regardless of control size: the ring spans x 37–131
        // and y 90–184, so the card must be at least that large.
        int pusatY = 137;
        int jari = 47;
        int tebal = 11;
        System.Drawing.Rectangle lingkar = new System.Drawing.Rectangle(pusatX - jari, pusatY - jari, jari * 2, jari * 2);
        // The full dim track is drawn first so that the coloured arc is painted over it.
        using (System.Drawing.Pen pena = new System.Drawing.Pen(Gaya.GarisRedup, tebal)) g.DrawArc(pena, lingkar, 0F, 360F);
        if (Persen >= 0)
        {
            // The arc starts at -90 degrees (the top) and sweeps clockwise. For example, Persen 75
            // gives 0.75 × 360 = 270 degrees.
            float sudut = (float)(System.Math.Min(100.0, Persen) / 100.0 * 360.0);
            // A sweep of 0.4 degrees or less (Persen up to about 0.11) draws no arc, so a zero
            // value leaves only the track.
            if (sudut > 0.4F)
            {
                using (System.Drawing.Pen pena = new System.Drawing.Pen(Warna, tebal))
                {
                    pena.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                    pena.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                    g.DrawArc(pena, lingkar, -90F, sudut);
                }
            }
        }
        // The "0" format rounds to a whole number, so 42.6 becomes "43%".
        string angka = Persen >= 0 ? string.Format("{0:0}%", Persen) : "-";
        using (System.Drawing.StringFormat format = new System.Drawing.StringFormat())
        {
            format.Alignment = System.Drawing.StringAlignment.Center;
            format.LineAlignment = System.Drawing.StringAlignment.Center;
            using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(Gaya.Teks))
                g.DrawString(angka, Gaya.AngkaCincin, teks, new System.Drawing.RectangleF(lingkar.X, lingkar.Y, lingkar.Width, lingkar.Height), format);
        }

        // Dua baris keterangan di kanan cincin.
        int kiri = 150;
        if (BarisAJudul.Length > 0)
        {
            Ikon.Draw(g, BarisAIkon, new System.Drawing.Rectangle(kiri, 103, 14, 14), Gaya.Redup);
            using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(Gaya.Redup)) g.DrawString(BarisAJudul, Gaya.IsiKecil, teks, kiri + 20, 101F);
            using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(Gaya.Teks))
            {
                // Row A's value is measured in AngkaKecil and row B's in the smaller IsiKecil.
                // Each measurement must use the same font as its draw call, or the right alignment
                // drifts.
                System.Drawing.SizeF ukuran = g.MeasureString(BarisANilai, Gaya.AngkaKecil);
                g.DrawString(BarisANilai, Gaya.AngkaKecil, teks, Width - 18 - ukuran.Width, 99F);
            }
        }
        if (BarisBJudul.Length > 0)
        {
            Ikon.Draw(g, BarisBIkon, new System.Drawing.Rectangle(kiri, 139, 14, 14), Gaya.Redup);
            using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(Gaya.Redup)) g.DrawString(BarisBJudul, Gaya.IsiKecil, teks, kiri + 20, 137F);
            using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(Gaya.Teks))
            {
                System.Drawing.SizeF ukuran = g.MeasureString(BarisBNilai, Gaya.IsiKecil);
                g.DrawString(BarisBNilai, Gaya.IsiKecil, teks, Width - 18 - ukuran.Width, 138F);
            }
        }

        // Garis riwayat di bagian bawah kartu.
        if (Riwayat.Count > 0)
        {
            // DrawLines needs at least two points, so a single sample is duplicated in a copy;
            // Riwayat itself is left as it is.
            System.Collections.Generic.List<double> sampel = new System.Collections.Generic.List<double>(Riwayat);
            if (sampel.Count == 1) sampel.Add(sampel[0]);
            int rKiri = 18;
            int rKanan = Width - 18;
            // The history band is the bottom 30 px of the card, from Height-44 down to Height-14,
            // inset 18 px on each side.
            int rAtas = Height - 44;
            int rBawah = Height - 14;
            float skala = 100F;
            System.Drawing.PointF[] titik = new System.Drawing.PointF[sampel.Count];
            for (int i = 0; i < sampel.Count; i++)
            {
                // Samples are spread evenly from rKiri to rKanan. On a 200-wide card holding 60
                // samples, the spacing is (182 − 18) / 59 ≈ 2.78 px.
                float px = rKiri + (rKanan - rKiri) * (sampel.Count == 1 ? 1F : (float)i / (sampel.Count - 1));
                // Y grows downward, so higher values sit higher on the card. With Height 240, a
                // sample of 50 lands at 226 − 0.5 × 30 = 211.
                float py = rBawah - (float)(sampel[i] / skala) * (rBawah - rAtas);
                titik[i] = new System.Drawing.PointF(px, py);
            }
            // The polygon copies the line points and then closes down to the bottom-right and
            // bottom-left corners, so the fill covers the area under the curve.
            System.Drawing.PointF[] area = new System.Drawing.PointF[titik.Length + 2];
            System.Array.Copy(titik, area, titik.Length);
            area[titik.Length] = new System.Drawing.PointF(rKanan, rBawah);
            area[titik.Length + 1] = new System.Drawing.PointF(rKiri, rBawah);
            // The translucent fill (alpha 46) is drawn before the stronger line (alpha 190) so the
            // line stays on top.
            using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(46, Warna))) g.FillPolygon(kuas, area);
            using (System.Drawing.Pen pena = new System.Drawing.Pen(System.Drawing.Color.FromArgb(190, Warna), 1.5F)) g.DrawLines(pena, titik);
        }
        // Calling base after the custom drawing still raises any Paint handlers, and they draw
        // over the card.
        base.OnPaint(e);
    }
}
