// Kotak kombo. Teks bebas tetap bisa diketik.

internal class IsianProses : System.Windows.Forms.Panel
{
    /// <summary>
    /// Isi holds both typed text and chosen items. Daftar is the pop-up list that fills it.
    /// </summary>
    public System.Windows.Forms.TextBox Isi;
    public System.Windows.Forms.ListBox Daftar;
    /// <summary>
    /// SaatPilih is called with Isi.Text only after a list click or Enter on the list, never while
    /// typing.
    /// </summary>
    public System.Action<string> SaatPilih;

    public IsianProses()
    {
        // The panel and the text box share one background colour so that the borderless box blends
        // into the frame.
        this.BackColor = System.Drawing.Color.FromArgb(30, 40, 46);
        Isi = new System.Windows.Forms.TextBox();
        Isi.BorderStyle = System.Windows.Forms.BorderStyle.None;
        Isi.BackColor = System.Drawing.Color.FromArgb(30, 40, 46);
        Isi.ForeColor = Gaya.Teks;
        Isi.Font = Gaya.Isi;
        Isi.Location = new System.Drawing.Point(10, 5);
        Isi.Width = 228;
        this.Controls.Add(Isi);
        // Unlike Isi, Daftar is not added to this panel's Controls here.
        Daftar = new System.Windows.Forms.ListBox();
        Daftar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        Daftar.BackColor = System.Drawing.Color.FromArgb(22, 30, 35);
        Daftar.ForeColor = Gaya.Teks;
        Daftar.Font = Gaya.Isi;
        // With OwnerDrawFixed, every 22 px row is painted by DaftarGambar instead of by the
        // default renderer.
        Daftar.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        Daftar.ItemHeight = 22;
        Daftar.Visible = false;
        Daftar.DrawItem += DaftarGambar;
        Daftar.Click += DaftarPilih;
        // Enter on the list acts like a click. Handled stops the key from being processed further.
        Daftar.KeyDown += delegate(object c, System.Windows.Forms.KeyEventArgs k)
        {
            if (k.KeyCode == System.Windows.Forms.Keys.Return)
            {
                DaftarPilih(c, System.EventArgs.Empty);
                k.Handled = true;
            }
        };
    }

    /// <summary>
    /// Because this uses new rather than override, the redirect to Isi only applies through an
    /// IsianProses reference. A call through Control reaches the panel's own Text. Assigning null
    /// stores "".
    /// </summary>
    public new string Text
    {
        get { return Isi.Text; }
        set { Isi.Text = value == null ? "" : value; }
    }

    public void TambahItem(string n)
    {
        // Null, empty and already-present names are ignored. Contains compares strings
        // case-sensitively, so "Game" and "game" both get added.
        if (n != null && n.Length > 0 && !Daftar.Items.Contains(n)) Daftar.Items.Add(n);
    }

    private void DaftarGambar(object c, System.Windows.Forms.DrawItemEventArgs ev)
    {
        // An index of -1 arrives when there is no item to draw.
        if (ev.Index < 0) return;
        bool sorot = (ev.State & System.Windows.Forms.DrawItemState.Selected) != 0;
        using (System.Drawing.SolidBrush kuas = new System.Drawing.SolidBrush(sorot ? System.Drawing.Color.FromArgb(48, 62, 70) : System.Drawing.Color.FromArgb(22, 30, 35)))
            ev.Graphics.FillRectangle(kuas, ev.Bounds);
        using (System.Drawing.SolidBrush teks = new System.Drawing.SolidBrush(Gaya.Teks))
            ev.Graphics.DrawString(System.Convert.ToString(Daftar.Items[ev.Index]), Gaya.Isi, teks, ev.Bounds.X + 6, ev.Bounds.Y + 3);
    }

    private void DaftarPilih(object c, System.EventArgs ev)
    {
        // With nothing selected, Isi keeps its typed text, yet the list still hides and SaatPilih
        // still fires with that text.
        if (Daftar.SelectedItem != null) Isi.Text = System.Convert.ToString(Daftar.SelectedItem);
        Daftar.Visible = false;
        if (SaatPilih != null) SaatPilih(Isi.Text);
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs ev)
    {
        base.OnPaint(ev);
        System.Drawing.Graphics g = ev.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        // The border and the down chevron, 20 px from the right edge, are drawn after base so they
        // sit on top of the background.
        using (System.Drawing.Pen pena = new System.Drawing.Pen(Gaya.Garis, 1F)) g.DrawRectangle(pena, 0, 0, this.Width - 1, this.Height - 1);
        int x = this.Width - 20;
        int y = this.Height / 2;
        using (System.Drawing.Pen pena = new System.Drawing.Pen(Gaya.Redup, 1.6F)) { g.DrawLine(pena, x - 4, y - 2, x, y + 2); g.DrawLine(pena, x, y + 2, x + 4, y - 2); }
    }

    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs ev)
    {
        base.OnMouseDown(ev);
        // Each mouse press on the panel toggles the list. When it appears it is brought forward
        // and focused, so arrow keys and Enter act on it.
        Daftar.Visible = !Daftar.Visible;
        if (Daftar.Visible)
        {
            Daftar.BringToFront();
            Daftar.Focus();
        }
    }

    /// <summary>
    /// Unlike a mouse press, this sets the visibility directly instead of toggling it.
    /// </summary>
    public void TampilkanDaftar(bool tampil)
    {
        Daftar.Visible = tampil;
        if (tampil)
        {
            Daftar.BringToFront();
            Daftar.Focus();
        }
    }
}
