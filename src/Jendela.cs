using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

partial class Jendela : Form {
    [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
    static extern bool GetSystemTimes(out FILETIME idle, out FILETIME kern, out FILETIME user);
    [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
    static extern bool GlobalMemoryStatusEx([System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] MEMORI m);
    [System.Runtime.InteropServices.DllImport("user32.dll")] static extern bool ReleaseCapture();
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern IntPtr SendMessage(IntPtr h, int msg, IntPtr wp, IntPtr lp);
    [System.Runtime.InteropServices.DllImport("user32.dll")] static extern bool SetProcessDPIAware();
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern bool ShowWindow(IntPtr h, int perintah);
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    static extern bool SetForegroundWindow(IntPtr h);

    [STAThread]
    static void Main(string[] args) {
        string ukurAwal = null;
        foreach (string a in args) {
            // -Otomatis is what the Run key passes; any bare argument is the process to measure.
            if (a.Equals("-Otomatis", StringComparison.OrdinalIgnoreCase)) MulaiTersembunyi = true;
            else if (!a.StartsWith("-")) ukurAwal = a;
        }
        bool baru;
        kunciSatu = new Mutex(true, "DewaruciMode.kunciSatu", out baru);
        if (!baru) {
            // Another instance runs: bring its window forward (SW_RESTORE = 9) and leave.
            Process ini = Process.GetCurrentProcess();
            foreach (Process p in Process.GetProcessesByName(ini.ProcessName)) {
                if (p.Id != ini.Id && p.MainWindowHandle != IntPtr.Zero) {
                    ShowWindow(p.MainWindowHandle, 9);
                    SetForegroundWindow(p.MainWindowHandle);
                }
            }
            return;
        }
        SetProcessDPIAware();
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new Jendela(ukurAwal));
    }

    // The borderless window moves when the title bar is dragged: WM_NCLBUTTONDOWN (0xA1) on HTCAPTION (2).
    static void Tarik(Form f, MouseEventArgs e) {
        if (e.Button != MouseButtons.Left) return;
        ReleaseCapture();
        SendMessage(f.Handle, 0xA1, (IntPtr)2, IntPtr.Zero);
    }

    static byte[] Sumber(string nama) {
        using (System.IO.Stream s = typeof(Jendela).Assembly.GetManifestResourceStream(nama))
        using (System.IO.MemoryStream m = new System.IO.MemoryStream()) { s.CopyTo(m); return m.ToArray(); }
    }

    // The stream stays open, as Image.FromStream requires.
    static Image AmbilLogo() { return Image.FromStream(new System.IO.MemoryStream(Sumber("logo.png"))); }

    // GetString keeps the BOM as a leading \uFEFF, which SiapkanData removes.
    static string AmbilMesin() { return System.Text.Encoding.UTF8.GetString(Sumber("sigap-game.ps1")); }

    static byte[] AmbilPresentMon() { return Sumber("PresentMon.exe"); }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    struct FILETIME { public uint Rendah, Tinggi; }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    class MEMORI {
        /// <summary>
        /// GlobalMemoryStatusEx reads this size field before it fills anything in, so it must hold
        /// the structure size before the call.
        /// </summary>
        public uint Panjang = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(MEMORI));
        public uint Beban;
        /// <summary>
        /// These fields must stay in this order and at these widths, because the sequential layout
        /// is copied field by field to and from the native structure.
        /// </summary>
        public ulong TotalFisik, BebasFisik, TotalPager, BebasPager, TotalAlamat, BebasAlamat, Tambahan;
    }

    string psPath, dirData;
    Process fpsProc;
    List<Process> anak = new List<Process>();
    System.Windows.Forms.Timer jam, segarkan;

    /// <summary>
    /// A null value means the mode has not been read yet, as opposed to a known true or false.
    /// </summary>
    bool? modeHematTerakhir = null;
    bool modeHemat = false, gpuTerpadu = false;
    string profilKet = "";
    bool jalanOtomatis = false, lepasBerjalan = false;
    double vramPersen = -1;              // pemakaian VRAM terbaru; -1 = tidak terbaca
    bool vramBerjalan = false;
    /// <summary>
    /// Both tick fields start at 0, which SudahLewat treats as "never run".
    /// </summary>
    int vramTickTerakhir = 0;
    int lepasTickTerakhir = 0;
    public static bool MulaiTersembunyi = false;

    Cincin gcCpu, gcRam, gcGrafis;
    Label lblMode, lblOptimasi;
    /// <summary>
    /// A value of -1 in lIdle means no CPU sample has been taken yet.
    /// </summary>
    string cpuMhz = ""; long lIdle = -1, lKern = -1, lUser = -1;
    string pesanStatus = "";
    List<string> catatan = new List<string>();
    ToolTip tips = new ToolTip();

    Label lblFps, lblFpsKecil, lblFpsRinci, lblStatus;
    IsianProses cbProses;
    Tombol btnOptimalkan, btnPulihkan, btnGame, btnUkur, btnBerhenti, btnBanding;
    Kartu panelFps;
    CheckBox cbTanpaTutup, cbDiscord, cbLepasRam;
    string prosesTerpilih = "dwm.exe";
    TextBox panelRiwayat;
    string ukurOtomatis;
    GrafikFps grafik;
    /// <summary>
    /// This matches a line of average fps, 1% low, 0,1% low, ms, sample count and a trailing
    /// remainder. Decimals may use a dot or a comma, and either low may be a dash when it is
    /// unavailable.
    /// </summary>
    Regex reFps = new Regex("([0-9]+[.,][0-9]+|[0-9]+)\\s*fps\\s*\\|\\s*1% low\\s*([0-9]+(?:[.,][0-9]+)?|[-—])\\s*\\|\\s*0,1% low\\s*([0-9]+(?:[.,][0-9]+)?|[-—])\\s*\\|\\s*([0-9]+[.,][0-9]+|[0-9]+)\\s*ms\\s*\\|\\s*([0-9]+)\\s*sampel\\s*\\|\\s*(.+?)\\s*$", RegexOptions.Compiled);
    /// <summary>
    /// The groups are: kind, before fps, before median, after fps, after median, delta, noise and
    /// the rest of the line.
    /// </summary>
    Regex reRingkas = new Regex("^(ringkas|ringkas_low1): sebelum (.*?) fps \\(median ([0-9.,-]*)\\) -> sesudah (.*?) fps \\(median ([0-9.,-]*)\\) \\| delta ([0-9.,-]*) fps \\| derau ([0-9.,-]*) \\| (.*)$", RegexOptions.Compiled);
    string barisTerakhir = "";
    static Mutex kunciSatu;

    public Jendela(string ukurAwal) {
        ukurOtomatis = ukurAwal;
        SiapkanData();
        Text = "Dewaruci Mode";
        ClientSize = new Size(1120, 750);
        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        BackColor = Gaya.Latar;
        Font = Gaya.Isi;
        DoubleBuffered = true;
        // KeyPreview lets the form see Escape before the focused child control handles it.
        KeyPreview = true;
        KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) Close(); };

        BangunJudul();
        BangunKartuKiri();
        BangunPanelFps();
        BangunTombol();
        PerbaruiCpu();
        jam = new System.Windows.Forms.Timer();
        jam.Interval = 1000;
        jam.Tick += (s, e) => {
            PerbaruiCpu();
            // The computed status overwrites the label only while no message is pending, so
            // messages stay visible.
            if (pesanStatus.Length == 0) lblStatus.Text = StatusSekarang();
        };
        jam.Start();
        segarkan = new System.Windows.Forms.Timer();
        // The summary reloads every 60000 ms, that is, once a minute.
        segarkan.Interval = 60000;
        segarkan.Tick += (s, e) => MuatRingkas(false);
        segarkan.Start();
        Load += (s, e) => CekSisa();
        // Minimizing, loading the summary and auto-measuring wait for Shown, so they run only once
        // the window exists on screen.
        Shown += (s, e) => {
            if (MulaiTersembunyi) WindowState = FormWindowState.Minimized;
            MuatRingkas(true);
            string lis = Ambil("-CekLisensi").Trim();
            // The " | " separators are replaced with a middle dot for display.
            if (lis.Length > 0) Tulis(lis.Replace(" | ", "  ·  "));
            // Set both the box text and prosesTerpilih before MulaiFps, so that the measurement
            // starts with the process passed in at startup.
            if (!string.IsNullOrEmpty(ukurOtomatis)) {
                cbProses.Text = ukurOtomatis;
                prosesTerpilih = ukurOtomatis;
                MulaiFps();
            }
        };
    }

    // ---------------------------------------------------------------- Susunan

    void BangunJudul() {
        Panel bar = new Panel();
        bar.Dock = DockStyle.Top; bar.Height = 66; bar.BackColor = Gaya.Latar;
        bar.Paint += (s, e) => {
            using (Pen p = new Pen(Gaya.GarisRedup))
                e.Graphics.DrawLine(p, 0, bar.Height - 1, bar.Width, bar.Height - 1);
        };
        // Each child control gets the same MouseDown handler, because WinForms delivers the event
        // to the control under the cursor and not to its parent.
        bar.MouseDown += (s, e) => Tarik(this, e);
        Controls.Add(bar);

        PictureBox logo = new PictureBox();
        logo.Size = new Size(44, 44); logo.Location = new Point(22, 11);
        logo.SizeMode = PictureBoxSizeMode.Zoom;
        logo.BackColor = Color.Transparent;
        // If the logo fails to load, the bar is still shown, just without an image.
        try { logo.Image = AmbilLogo(); } catch { }
        logo.MouseDown += (s, e) => Tarik(this, e);
        bar.Controls.Add(logo);

        Label judul = new Label();
        judul.Text = "DEWARUCI MODE"; judul.Font = Gaya.Judul; judul.ForeColor = Gaya.Teks;
        judul.AutoSize = true; judul.BackColor = Color.Transparent; judul.Location = new Point(78, 9);
        judul.MouseDown += (s, e) => Tarik(this, e);
        bar.Controls.Add(judul);

        Label sub = new Label();
        sub.Text = "PC Performance Optimizer"; sub.Font = Gaya.Sub; sub.ForeColor = Gaya.Redup;
        sub.AutoSize = true; sub.BackColor = Color.Transparent; sub.Location = new Point(81, 40);
        sub.MouseDown += (s, e) => Tarik(this, e);
        bar.Controls.Add(sub);

        Label tutup = new Label();
        tutup.Text = "✕"; tutup.Font = new Font("Segoe UI", 11f);
        tutup.ForeColor = Gaya.Redup; tutup.AutoSize = false; tutup.Size = new Size(40, 32);
        tutup.TextAlign = ContentAlignment.MiddleCenter; tutup.BackColor = Color.Transparent;
        tutup.Location = new Point(1058, 17); tutup.Cursor = Cursors.Hand;
        tutup.Click += (s, e) => Close();
        tutup.MouseEnter += (s, e) => tutup.ForeColor = Gaya.Emas;
        tutup.MouseLeave += (s, e) => tutup.ForeColor = Gaya.Redup;
        bar.Controls.Add(tutup);

        Label kecil = new Label();
        kecil.Text = "—"; kecil.Font = new Font("Segoe UI", 11f);
        kecil.ForeColor = Gaya.Redup; kecil.AutoSize = false; kecil.Size = new Size(40, 32);
        kecil.TextAlign = ContentAlignment.MiddleCenter; kecil.BackColor = Color.Transparent;
        kecil.Location = new Point(1018, 17); kecil.Cursor = Cursors.Hand;
        kecil.Click += (s, e) => WindowState = FormWindowState.Minimized;
        kecil.MouseEnter += (s, e) => kecil.ForeColor = Gaya.Teks;
        kecil.MouseLeave += (s, e) => kecil.ForeColor = Gaya.Redup;
        bar.Controls.Add(kecil);
    }

    void BangunKartuKiri() {
        gcCpu = new Cincin();
        gcCpu.Judul = "CPU"; gcCpu.Sub = "Beban Prosesor"; gcCpu.JenisIkon = "cpu";
        gcCpu.Warna = Gaya.Emas; gcCpu.Ket = "membaca…";
        gcCpu.BarisAIkon = "gauge"; gcCpu.BarisAJudul = "Beban";
        gcCpu.BarisBIkon = "pulse"; gcCpu.BarisBJudul = "Kecepatan";
        gcCpu.Location = new Point(24, 78); gcCpu.Size = new Size(346, 230);
        Controls.Add(gcCpu);

        gcRam = new Cincin();
        gcRam.Judul = "MEMORI"; gcRam.Sub = "RAM Terpakai"; gcRam.JenisIkon = "ram";
        gcRam.Warna = Gaya.Biru; gcRam.Ket = "membaca…";
        gcRam.BarisAIkon = "drive"; gcRam.BarisAJudul = "Terpakai";
        gcRam.BarisBIkon = "drive"; gcRam.BarisBJudul = "Total";
        gcRam.Location = new Point(386, 78); gcRam.Size = new Size(346, 230);
        Controls.Add(gcRam);

        gcGrafis = new Cincin();
        gcGrafis.Judul = "GRAFIS"; gcGrafis.Sub = "VRAM Terpakai"; gcGrafis.JenisIkon = "gpu";
        gcGrafis.Warna = Gaya.Baik; gcGrafis.Ket = "membaca…";
        gcGrafis.BarisAIkon = "gpu"; gcGrafis.BarisAJudul = "GPU";
        gcGrafis.BarisBIkon = "ram"; gcGrafis.BarisBJudul = "VRAM";
        gcGrafis.Location = new Point(748, 78); gcGrafis.Size = new Size(346, 230);
        Controls.Add(gcGrafis);
    }

    void BangunPanelFps() {
        Kartu k = new Kartu();
        panelFps = k;
        k.Location = new Point(24, 320); k.Size = new Size(1072, 234);
        Controls.Add(k);

        Gambar target = new Gambar();
        target.Jenis = "target"; target.Warna = Gaya.Baik;
        target.Location = new Point(20, 15); target.Size = new Size(18, 18);
        k.Controls.Add(target);
        Label cap = LabelKecil("FPS LANGSUNG", 44, 14);
        k.Controls.Add(cap);

        lblFps = new Label();
        lblFps.Text = "belum diukur"; lblFps.Font = Gaya.AngkaSedang; lblFps.ForeColor = Gaya.Teks;
        lblFps.AutoSize = true; lblFps.BackColor = Color.Transparent; lblFps.Location = new Point(18, 36);
        k.Controls.Add(lblFps);
        lblFpsKecil = new Label();
        lblFpsKecil.Text = "FPS"; lblFpsKecil.Font = Gaya.Sub; lblFpsKecil.ForeColor = Gaya.Redup;
        lblFpsKecil.AutoSize = true; lblFpsKecil.BackColor = Color.Transparent; lblFpsKecil.Location = new Point(120, 96);
        k.Controls.Add(lblFpsKecil);

        grafik = new GrafikFps();
        grafik.Location = new Point(452, 54); grafik.Size = new Size(598, 146);
        k.Controls.Add(grafik);

        lblFpsRinci = new Label();
        lblFpsRinci.Text = "Pilih game atau aplikasi, lalu tekan “Mulai Ukur”. Angka diukur dari sistem, bukan perkiraan.";
        lblFpsRinci.Font = Gaya.IsiKecil; lblFpsRinci.ForeColor = Gaya.Redup;
        lblFpsRinci.AutoSize = false; lblFpsRinci.BackColor = Color.Transparent;
        lblFpsRinci.Size = new Size(598, 22); lblFpsRinci.AutoEllipsis = true;
        lblFpsRinci.Location = new Point(452, 204);
        k.Controls.Add(lblFpsRinci);

        cbProses = new IsianProses();
        cbProses.Location = new Point(772, 16); cbProses.Size = new Size(276, 28);
        cbProses.Text = prosesTerpilih;
        cbProses.SaatPilih = (nm) => {
            if (nm != null && nm.Trim().Length > 0) Tulis("Proses dipilih: " + nm.Trim());
        };
        IsiProses();
        k.Controls.Add(cbProses);
        // The list is added to the card itself, just under the 28-px box, so it can extend below
        // the box's bounds.
        cbProses.Daftar.Location = new Point(772, 46); cbProses.Daftar.Size = new Size(276, 176);
        k.Controls.Add(cbProses.Daftar);

        panelRiwayat = new TextBox();
        panelRiwayat.Multiline = true; panelRiwayat.ReadOnly = true;
        panelRiwayat.ScrollBars = ScrollBars.Both; panelRiwayat.WordWrap = false;
        panelRiwayat.BackColor = Gaya.Latar; panelRiwayat.ForeColor = Gaya.Teks;
        panelRiwayat.Font = Gaya.Mono; panelRiwayat.Location = new Point(452, 54);
        panelRiwayat.Size = new Size(598, 146); panelRiwayat.Visible = false;
        // The history box has the same bounds as the graph. It stays hidden and on top until the
        // history is shown.
        k.Controls.Add(panelRiwayat); panelRiwayat.BringToFront();
    }

    void BangunTombol() {
        btnUkur = new Tombol();
        btnUkur.Text = "Mulai Ukur"; btnUkur.JenisIkon = "play"; btnUkur.Utama = true; btnUkur.Terapkan();
        btnUkur.Location = new Point(20, 136); btnUkur.Size = new Size(205, 36);
        btnUkur.Click += (s, e) => MulaiFps();
        panelFps.Controls.Add(btnUkur);

        Tombol btnRiwayat = new Tombol();
        btnRiwayat.Text = "Riwayat"; btnRiwayat.JenisIkon = "clock";
        btnRiwayat.Location = new Point(235, 136); btnRiwayat.Size = new Size(205, 36);
        btnRiwayat.Click += (s, e) => TampilkanRiwayat(8);
        panelFps.Controls.Add(btnRiwayat);

        btnBerhenti = new Tombol();
        btnBerhenti.Text = "Berhenti"; btnBerhenti.JenisIkon = "restore";
        btnBerhenti.Location = new Point(20, 178); btnBerhenti.Size = new Size(205, 36);
        // This stays disabled until a measurement is running.
        btnBerhenti.Enabled = false;
        btnBerhenti.Click += (s, e) => HentikanFps();
        panelFps.Controls.Add(btnBerhenti);

        btnBanding = new Tombol();
        btnBanding.Text = "Bandingkan"; btnBanding.JenisIkon = "compare";
        btnBanding.Location = new Point(235, 178); btnBanding.Size = new Size(205, 36);
        btnBanding.Click += (s, e) => Bandingkan();
        panelFps.Controls.Add(btnBanding);

        // Kartu tombol
        Kartu k = new Kartu();
        k.Location = new Point(24, 566); k.Size = new Size(1072, 104);
        Controls.Add(k);

        btnOptimalkan = new Tombol();
        btnOptimalkan.Text = "Optimalkan Sekarang"; btnOptimalkan.JenisIkon = "bolt"; btnOptimalkan.Utama = true; btnOptimalkan.Terapkan();
        btnOptimalkan.Location = new Point(20, 16); btnOptimalkan.Size = new Size(236, 46);
        btnOptimalkan.Click += (s, e) => Optimalkan();
        k.Controls.Add(btnOptimalkan);

        btnPulihkan = new Tombol();
        btnPulihkan.Text = "Pulihkan Semua"; btnPulihkan.JenisIkon = "restore";
        btnPulihkan.Location = new Point(268, 16); btnPulihkan.Size = new Size(180, 46);
        btnPulihkan.Click += (s, e) => Pulihkan();
        k.Controls.Add(btnPulihkan);

        btnGame = new Tombol();
        btnGame.Text = "Jalankan Game"; btnGame.JenisIkon = "game";
        btnGame.Location = new Point(460, 16); btnGame.Size = new Size(180, 46);
        btnGame.Click += (s, e) => JalankanGame();
        k.Controls.Add(btnGame);

        cbTanpaTutup = new CheckBox();
        cbTanpaTutup.Text = "Jangan tutup aplikasi latar"; cbTanpaTutup.ForeColor = Gaya.Redup;
        cbTanpaTutup.Font = Gaya.IsiKecil; cbTanpaTutup.BackColor = Color.Transparent; cbTanpaTutup.AutoSize = true;
        cbTanpaTutup.Checked = true; cbTanpaTutup.Location = new Point(22, 72);
        k.Controls.Add(cbTanpaTutup);

        cbDiscord = new CheckBox();
        cbDiscord.Text = "Selalu pertahankan Discord"; cbDiscord.ForeColor = Gaya.Redup;
        cbDiscord.Font = Gaya.IsiKecil; cbDiscord.BackColor = Color.Transparent; cbDiscord.AutoSize = true;
        cbDiscord.Checked = true; cbDiscord.Location = new Point(300, 72);
        k.Controls.Add(cbDiscord);

        cbLepasRam = new CheckBox();
        cbLepasRam.Text = "Lepas RAM dan VRAM otomatis ≥70%"; cbLepasRam.ForeColor = Gaya.Redup;
        cbLepasRam.Font = Gaya.IsiKecil; cbLepasRam.BackColor = Color.Transparent; cbLepasRam.AutoSize = true;
        cbLepasRam.Checked = true; cbLepasRam.Location = new Point(560, 72);
        cbLepasRam.CheckedChanged += (s, e) => SimpanLepasRam();
        k.Controls.Add(cbLepasRam);
        // This is called after the CheckedChanged handler is attached, so any change it makes to
        // the check box also runs SimpanLepasRam.
        MuatLepasRam();

        lblMode = new PilMode();
        lblMode.Text = "MODE · normal"; lblMode.ForeColor = Gaya.Redup;
        lblMode.Location = new Point(842, 20); lblMode.Size = new Size(210, 38);
        k.Controls.Add(lblMode);

        // Kaki
        Panel kaki = new Panel();
        kaki.Location = new Point(0, 680); kaki.Size = new Size(1120, 52);
        kaki.BackColor = Gaya.Latar;
        kaki.Paint += (s, e) => {
            using (Pen p = new Pen(Gaya.GarisRedup))
                e.Graphics.DrawLine(p, 24, 0, kaki.Width - 24, 0);
        };
        Controls.Add(kaki);

        Gambar ikTerminal = new Gambar();
        ikTerminal.Jenis = "terminal"; ikTerminal.Warna = Color.FromArgb(120, Gaya.Redup);
        ikTerminal.Location = new Point(24, 11); ikTerminal.Size = new Size(15, 15);
        kaki.Controls.Add(ikTerminal);
        lblStatus = new Label();
        lblStatus.Text = "siap"; lblStatus.Font = Gaya.IsiKecil;
        lblStatus.ForeColor = Color.FromArgb(150, Gaya.Redup);
        lblStatus.AutoSize = false; lblStatus.BackColor = Color.Transparent;
        lblStatus.Size = new Size(1000, 16); lblStatus.AutoEllipsis = true;
        lblStatus.Location = new Point(46, 9);
        kaki.Controls.Add(lblStatus);

        lblOptimasi = new Label();
        lblOptimasi.Text = "membaca…"; lblOptimasi.Font = Gaya.IsiKecil; lblOptimasi.ForeColor = Gaya.Redup;
        lblOptimasi.AutoSize = false; lblOptimasi.BackColor = Color.Transparent;
        lblOptimasi.Size = new Size(830, 18); lblOptimasi.AutoEllipsis = true;
        lblOptimasi.Location = new Point(24, 28);
        kaki.Controls.Add(lblOptimasi);

        Label ver = new Label();
        ver.Text = "Dewaruci Mode v1.9.8"; ver.Font = Gaya.IsiKecil;
        ver.ForeColor = Color.FromArgb(150, Gaya.Redup);
        ver.AutoSize = false; ver.BackColor = Color.Transparent; ver.TextAlign = ContentAlignment.MiddleRight;
        ver.Size = new Size(226, 18); ver.Location = new Point(870, 28);
        kaki.Controls.Add(ver);
    }

    Label LabelKecil(string teks, int x, int y) {
        return new Label { Text = teks, Font = Gaya.Label, ForeColor = Gaya.Redup,
            AutoSize = true, BackColor = Color.Transparent, Location = new Point(x, y) };
    }

    // ------------------------------------------------------------ Pemantauan

    static long Gabung(FILETIME f) { return ((long)f.Tinggi << 32) | f.Rendah; }

    double HitungBebanCpu() {
        FILETIME i, k, u;
        if (!GetSystemTimes(out i, out k, out u)) return -1;
        long ki = Gabung(i), kk = Gabung(k), ku = Gabung(u);
        // The first call only stores a baseline and reports -1, because the load is the change
        // between two samples. PerbaruiCpu runs once before the timer starts, so the first tick
        // already has a delta.
        if (lIdle < 0) { lIdle = ki; lKern = kk; lUser = ku; return -1; }
        long dI = ki - lIdle, dK = kk - lKern, dU = ku - lUser;
        lIdle = ki; lKern = kk; lUser = ku;
        // In GetSystemTimes the kernel time already includes idle time, so kernel plus user is the
        // whole interval and idle is subtracted only once. For example, dK=600, dU=300 and dI=450
        // give (900-450)/900 = 50%.
        long total = dK + dU;
        // The total can be zero when two samples fall in the same clock step, and a failed call
        // also gives -1. Callers show -1 as a dash.
        if (total <= 0) return -1;
        double persen = (double)(total - dI) / total * 100.0;
        // Clamp to 0..100 so that rounding between the three counters cannot push the gauge out of
        // range.
        if (persen < 0) persen = 0; if (persen > 100) persen = 100;
        return persen;
    }

    void PerbaruiCpu() {
        double beban = HitungBebanCpu();
        gcCpu.Persen = beban;
        gcCpu.Ket = "beban " + (beban >= 0 ? string.Format("{0:0}%", beban) : "—") + " · " + GabungKeteranganCpu();
        gcCpu.BarisANilai = beban >= 0 ? string.Format("{0:0}%", beban) : "—";
        // " MHz" is added only when the stored text lacks it. An empty value shows "--".
        gcCpu.BarisBNilai = cpuMhz.Length > 0 ? (cpuMhz.IndexOf("MHz") >= 0 ? cpuMhz : cpuMhz + " MHz") : "--";
        gcCpu.TambahRiwayat(beban);

        MEMORI m = new MEMORI();
        if (GlobalMemoryStatusEx(m) && m.TotalFisik > 0) {
            // 1073741824 is 2^30 bytes, so these values are in GB. With 17179869184 bytes total,
            // the gauge shows 16,0 GB.
            double total = m.TotalFisik / 1073741824.0;
            double terpakai = (m.TotalFisik - m.BebasFisik) / 1073741824.0;
            gcRam.Persen = terpakai / total * 100.0;
            // The id-ID culture uses a comma as the decimal separator, giving text such as "7,5
            // dari 15,9 GB".
            gcRam.Ket = string.Format(System.Globalization.CultureInfo.GetCultureInfo("id-ID"), "{0:0.0} dari {1:0.0} GB", terpakai, total);
            gcRam.BarisANilai = string.Format(System.Globalization.CultureInfo.GetCultureInfo("id-ID"), "{0:0.0} GB", terpakai);
            gcRam.BarisBNilai = string.Format(System.Globalization.CultureInfo.GetCultureInfo("id-ID"), "{0:0.0} GB", total);
            gcRam.TambahRiwayat(gcRam.Persen);
            // This passes the load percentage reported by the system (0 to 100), not the value
            // computed above. It runs only when the memory read succeeded.
            CekLepasRam((int)m.Beban);
        } else { gcRam.Persen = -1; gcRam.Ket = "RAM tidak terbaca"; }

        gcCpu.Invalidate(); gcRam.Invalidate();
    }

    // Ambang lepas otomatis: hemat 60%, selain itu 70%.
    int AmbangLepasRam() { return modeHemat ? 60 : 70; }

    /// <summary>
    /// A previous tick of 0 means the action has never run, so it counts as already due. The fields
    /// that hold these ticks start at 0 for this reason.
    /// </summary>
    static bool SudahLewat(int sekarang, int sebelumnya, int detik) {
        if (sebelumnya == 0) return true;
        // Subtracting as unsigned keeps the elapsed time right when the tick counter wraps. For
        // example, now = int.MinValue+500 and before = int.MaxValue-499 give 1000 ms.
        unchecked { return (uint)(sekarang - sebelumnya) >= (uint)(detik * 1000); }
    }

    string NamaDilindungi() {
        // The result is empty when no process is named, and otherwise starts with a space so it
        // can be appended to an argument string. For example, "game.exe" becomes " -Lindungi
        // "game.exe"".
        string nm = cbProses != null && cbProses.Text != null ? cbProses.Text.Trim() : "";
        return nm.Length == 0 ? "" : " -Lindungi " + Berkutip(nm);
    }
}
