// Gambar vektor untuk form dan tombol.

internal class Gambar : System.Windows.Forms.Control
{
    public string Jenis = "info";
    public System.Drawing.Color Warna = Gaya.Emas;

    public Gambar()
    {
        // SupportsTransparentBackColor is required for the Transparent BackColor set below;
        // without it, WinForms rejects that colour.
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.SupportsTransparentBackColor | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        BackColor = System.Drawing.Color.Transparent;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        // The one-pixel inset, together with Width-3, keeps stroke edges from being clipped. Jenis
        // selects the shape in Ikon.Draw.
        Ikon.Draw(e.Graphics, Jenis, new System.Drawing.Rectangle(1, 1, Width - 3, Height - 3), Warna);
        base.OnPaint(e);
    }
}
