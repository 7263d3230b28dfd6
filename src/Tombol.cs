// Tombol bersudut bulat dengan ikon garis. Tombol utama berwarna emas.

internal class Tombol : System.Windows.Forms.Button
{
    /// <summary>
    /// This is passed as the icon name to Ikon.Draw. An empty string means no icon and no 8-pixel
    /// gap.
    /// </summary>
    public string JenisIkon = "";
    /// <summary>
    /// This is a plain field, so setting it repaints nothing until Terapkan runs.
    /// </summary>
    public bool Utama = false;

    public Tombol()
    {
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        FlatAppearance.BorderSize = 0;
        Font = Gaya.Isi;
        Cursor = System.Windows.Forms.Cursors.Hand;
        // Sets the default non-primary colours once, after the font and flat style are in place.
        Terapkan();
    }

    // Warna mengikuti Utama; dipanggil lagi setiap kali Utama diubah.
    public void Terapkan()
    {
        BackColor = Utama ? Gaya.Emas : Gaya.Panel;
        ForeColor = Utama ? Gaya.Latar : Gaya.Teks;
        // Invalidate repaints right away, so a colour change shows without waiting for another
        // paint.
        Invalidate();
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        System.Drawing.Graphics g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        // Tombol selalu duduk di atas Kartu, jadi sudutnya diisi warna kartu.
        g.Clear(Gaya.Kartu);
        // Tombol yang tidak aktif digambar redup.
        int alfa = Enabled ? 255 : 90;
        System.Drawing.Rectangle kotak = new System.Drawing.Rectangle(0, 0, Width - 1, Height - 1);
        using (System.Drawing.Drawing2D.GraphicsPath jalur = Gaya.Bulat(kotak, 10))
        {
            using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(alfa, BackColor))) g.FillPath(kuas, jalur);
            // A primary button gets a darker gold outline faded with the same alpha. Other buttons
            // keep Gaya.Garis at full opacity, even when disabled.
            using (System.Drawing.Pen pena = new System.Drawing.Pen(Utama ? System.Drawing.Color.FromArgb(alfa, Gaya.EmasTua) : Gaya.Garis)) g.DrawPath(pena, jalur);
        }
        System.Drawing.Color warna = System.Drawing.Color.FromArgb(alfa, ForeColor);
        // Ikon dan teks diletakkan bersama di tengah tombol.
        System.Drawing.SizeF ukuran = g.MeasureString(Text, Font);
        int ikon = JenisIkon.Length > 0 ? 16 : 0;
        // Centres icon, gap and text as one block. Example: Width 120, text 50 wide and an icon
        // give (120 - 50 - 16 - 8) / 2 = 23, so the icon starts at 23 and the text at 47. If the
        // block is wider than the button, kiri is negative.
        float kiri = (Width - ukuran.Width - ikon - (ikon > 0 ? 8 : 0)) / 2F;
        // The icon is 16 by 16, centred vertically. Its x position is kiri truncated to an
        // integer.
        if (ikon > 0) Ikon.Draw(g, JenisIkon, new System.Drawing.Rectangle((int)kiri, (Height - ikon) / 2, ikon, ikon), warna);
        using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(warna))
            g.DrawString(Text, Font, teks, kiri + ikon + (ikon > 0 ? 8 : 0), (Height - ukuran.Height) / 2F);
    }
}
