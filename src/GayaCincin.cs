/// <summary>
/// Ring-card style values: Biru and AngkaCincin reuse Gaya's, and Teks2 is its own grey.
/// </summary>
internal static class GayaCincin
{
    public static readonly System.Drawing.Color Biru = Gaya.Biru;
    public static readonly System.Drawing.Color Teks2 = System.Drawing.Color.FromArgb(206, 214, 220);
    public static readonly System.Drawing.Font AngkaCincin = Gaya.AngkaCincin;

}
