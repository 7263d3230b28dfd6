// Label berbentuk pil untuk tanda MODE, teksnya di tengah dengan warna ForeColor.

internal class PilMode : System.Windows.Forms.Label
{
    public PilMode()
    {
        // Owner drawing with double buffering, so the base Label never paints and OnPaint alone
        // decides every pixel.
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        // g.Clear fills the area outside the pill with this colour, so it should match whatever
        // surface the pill sits on.
        BackColor = Gaya.Kartu;
        Font = Gaya.IsiKecil;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        System.Drawing.Graphics g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        // Clearing is needed here because the base Label paint is skipped. Without it the corners
        // outside the pill would keep stale pixels.
        g.Clear(BackColor);
        System.Drawing.Rectangle kotak = new System.Drawing.Rectangle(0, 0, Width - 1, Height - 1);
        // A radius of half the height turns both ends into full semicircles. For example, a label
        // 24 pixels high gives a box 23 pixels high and a radius of 11.
        using (System.Drawing.Drawing2D.GraphicsPath jalur = Gaya.Bulat(kotak, kotak.Height / 2))
        {
            // The fill uses ForeColor at alpha 28 and the outline uses it at alpha 120. Setting
            // ForeColor therefore restyles the tint, the rim and the text together.
            using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(28, ForeColor))) g.FillPath(kuas, jalur);
            using (System.Drawing.Pen pena = new System.Drawing.Pen(System.Drawing.Color.FromArgb(120, ForeColor))) g.DrawPath(pena, jalur);
        }
        using (System.Drawing.StringFormat format = new System.Drawing.StringFormat())
        {
            format.Alignment = System.Drawing.StringAlignment.Center;
            format.LineAlignment = System.Drawing.StringAlignment.Center;
            // The text is centred both ways inside the same box as the pill.
            using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(ForeColor)) g.DrawString(Text, Font, teks, kotak, format);
        }
    }
}
