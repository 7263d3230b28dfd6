// Gaya visual Dewaruci. Warna dan huruf dipisahkan dari logika kontrol.

internal static class Gaya
{
    // Jalur persegi bersudut bulat dengan jari-jari rad.
    public static System.Drawing.Drawing2D.GraphicsPath Bulat(System.Drawing.Rectangle r, int rad)
    {
        // Each corner is a quarter arc inside a diameter-sized square, and GDI+ joins consecutive
        // arcs with straight edges. For example, rad 14 uses 28×28 corner boxes. If rad is more
        // than half the shorter side, the corner arcs cross.
        int diameter = rad * 2;
        System.Drawing.Drawing2D.GraphicsPath jalur = new System.Drawing.Drawing2D.GraphicsPath();
        // The start angles 180, 270, 0 and 90 trace top-left, top-right, bottom-right and
        // bottom-left in turn. CloseFigure then adds the left edge.
        jalur.AddArc(r.X, r.Y, diameter, diameter, 180F, 90F);
        jalur.AddArc(r.Right - diameter, r.Y, diameter, diameter, 270F, 90F);
        jalur.AddArc(r.Right - diameter, r.Bottom - diameter, diameter, diameter, 0F, 90F);
        jalur.AddArc(r.X, r.Bottom - diameter, diameter, diameter, 90F, 90F);
        jalur.CloseFigure();
        // The caller owns the returned path and must dispose it, as the using blocks in Cincin and
        // Ikon do.
        return jalur;
    }

    /// <summary>
    /// Latar, Panel and Kartu are surface tones that get lighter in that order. Garis is a brighter
    /// border tone than GarisRedup.
    /// </summary>
    public static readonly System.Drawing.Color Latar = System.Drawing.Color.FromArgb(7, 10, 12);
    public static readonly System.Drawing.Color Panel = System.Drawing.Color.FromArgb(12, 18, 21);
    public static readonly System.Drawing.Color Kartu = System.Drawing.Color.FromArgb(16, 24, 29);
    public static readonly System.Drawing.Color Garis = System.Drawing.Color.FromArgb(65, 73, 80);
    public static readonly System.Drawing.Color GarisRedup = System.Drawing.Color.FromArgb(40, 48, 54);
    public static readonly System.Drawing.Color Teks = System.Drawing.Color.FromArgb(244, 245, 246);
    public static readonly System.Drawing.Color Redup = System.Drawing.Color.FromArgb(191, 197, 203);
    // Emas adalah warna identitas utama Dewaruci. Hijau hanya status dan indikator.
    public static readonly System.Drawing.Color Emas = System.Drawing.Color.FromArgb(255, 209, 59);
    public static readonly System.Drawing.Color EmasTua = System.Drawing.Color.FromArgb(168, 122, 8);
    /// <summary>
    /// Aksen has exactly the same RGB value as Emas. AksenGelap is close to EmasTua but not the
    /// same colour.
    /// </summary>
    public static readonly System.Drawing.Color Aksen = System.Drawing.Color.FromArgb(255, 209, 59);
    public static readonly System.Drawing.Color AksenGelap = System.Drawing.Color.FromArgb(176, 128, 10);
    public static readonly System.Drawing.Color Biru = System.Drawing.Color.FromArgb(88, 231, 255);
    public static readonly System.Drawing.Color Baik = System.Drawing.Color.FromArgb(127, 255, 104);
    /// <summary>
    /// These fonts are static, created once and shared by every control, so no caller may dispose
    /// them.
    /// </summary>
    public static readonly System.Drawing.Font Judul = new System.Drawing.Font("Segoe UI Semibold", 19F, System.Drawing.FontStyle.Bold);
    public static readonly System.Drawing.Font Sub = new System.Drawing.Font("Segoe UI", 9.5F);
    public static readonly System.Drawing.Font Label = new System.Drawing.Font("Segoe UI", 7.5F, System.Drawing.FontStyle.Bold);
    public static readonly System.Drawing.Font Isi = new System.Drawing.Font("Segoe UI", 9.5F);
    public static readonly System.Drawing.Font IsiKecil = new System.Drawing.Font("Segoe UI", 8.5F);
    public static readonly System.Drawing.Font KartuJudul = new System.Drawing.Font("Segoe UI Semibold", 11.5F);
    public static readonly System.Drawing.Font AngkaKecil = new System.Drawing.Font("Segoe UI Semibold", 11F, System.Drawing.FontStyle.Bold);
    public static readonly System.Drawing.Font Angka = new System.Drawing.Font("Segoe UI Semibold", 50F, System.Drawing.FontStyle.Bold);
    public static readonly System.Drawing.Font AngkaSedang = new System.Drawing.Font("Segoe UI Semibold", 20F, System.Drawing.FontStyle.Bold);
    /// <summary>
    /// AngkaCincin draws the centre percentage in Cincin and is also exposed as
    /// GayaCincin.AngkaCincin.
    /// </summary>
    public static readonly System.Drawing.Font AngkaCincin = new System.Drawing.Font("Segoe UI Semibold", 24F, System.Drawing.FontStyle.Bold);
    /// <summary>
    /// The fixed-width Mono font is used for the axis labels in GrafikFps.
    /// </summary>
    public static readonly System.Drawing.Font Mono = new System.Drawing.Font("Consolas", 8.5F);
}
