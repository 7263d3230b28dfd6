// Panel kartu bersudut bulat dengan latar kartu dan garis tepi redup.

internal class Kartu : System.Windows.Forms.Panel
{
    /// <summary>
    /// Turns on owner drawing, double buffering and repaint on resize, so the rounded card is
    /// redrawn at every new size without flicker.
    /// </summary>
    public Kartu()
    {
        SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        // The background pass paints this colour first, so the pixels outside the rounded path
        // keep it.
        BackColor = Gaya.Latar;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        // The rectangle is one pixel smaller than the panel so the 1-pixel outline on the right
        // and bottom edges stays visible. The corner radius is 14.
        using (System.Drawing.Drawing2D.GraphicsPath jalur = Gaya.Bulat(new System.Drawing.Rectangle(0, 0, Width - 1, Height - 1), 14))
        {
            using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(Gaya.Kartu)) e.Graphics.FillPath(kuas, jalur);
            using (System.Drawing.Pen pena = new System.Drawing.Pen(Gaya.GarisRedup)) e.Graphics.DrawPath(pena, jalur);
        }
        // The base call comes last so child Paint handlers draw over the card fill.
        base.OnPaint(e);
    }
}
