/*
 * Runs a bundled PowerShell script as child processes and turns its text output into form state.
 * SiapkanData must run first: it writes the script and the PresentMon.exe tool into a per-user
 * data folder and sets psPath, which every later launch uses. Ambil waits for the script on the
 * calling thread and returns its whole output. Jalankan and ProsesFps run it in the background,
 * post each line to the UI thread and track the process in anak. Timer-driven MuatRingkas reads
 * key=value lines that drive the graphics gauge, the power profile and the automatic RAM/VRAM
 * release. The optimize and restore actions add and remove a per-user logon entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

internal partial class Jendela : Form
{
    /// <summary>
    /// Per-user Windows logon key; a value stored here is started each time the user signs in.
    /// </summary>
    private const string KunciRun = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";

    /// <summary>
    /// Wraps a value in double quotes for the script's command line. Inner quotes are removed and
    /// trailing backslashes trimmed, because under the usual Windows argument rules a backslash
    /// right before the closing quote would escape it. For example, a value of game\ becomes
    /// "game", and null becomes "".
    /// </summary>
    private static string Berkutip(string nilai) {
        return "\"" + (nilai ?? "").Replace("\"", "").TrimEnd('\\') + "\"";
    }

    /// <summary>
    /// Launches a background release of RAM when the option is ticked and the load reaches the
    /// threshold. The lepasBerjalan flag stops a second run from starting while one is still going;
    /// the completion callback clears it. SudahLewat checks the current tick against the last
    /// launch tick, so a high reading on every refresh does not start the script each time.
    /// </summary>
    private void CekLepasRam(int bebanRam) {
        if (cbLepasRam == null || !cbLepasRam.Checked) {
            return;
        }
        if (lepasBerjalan || bebanRam < AmbangLepasRam()) {
            return;
        }
        int sekarang = Environment.TickCount;
        if (!SudahLewat(sekarang, lepasTickTerakhir, 300)) {
            return;
        }
        lepasTickTerakhir = sekarang;
        lepasBerjalan = true;
        // Formatted with the invariant culture, so the same text goes into the log line and the
        // -Ambang argument.
        string ambang = AmbangLepasRam().ToString(CultureInfo.InvariantCulture);
        Tulis("RAM " + bebanRam + "% (ambang " + ambang + "%) · melepas working set aplikasi latar");
        Jalankan("-LepasRam -Ambang " + ambang + " -PurgeStandby" + NamaDilindungi(), ln => {
            if (ln.Trim().Length > 0) {
                Tulis(ln);
            }
        }, () => { lepasBerjalan = false; });
    }

    /// <summary>
    /// Returns the VRAM threshold as a percentage: 60 in power-saving mode and 70 otherwise.
    /// </summary>
    private int AmbangLepasVram() {
        return modeHemat ? 60 : 70;
    }

    /// <summary>
    /// Same flow as CekLepasRam, but for VRAM. It is skipped on integrated graphics and when
    /// MuatRingkas left vramPersen at -1 because usage could not be read.
    /// </summary>
    private void CekLepasVram(bool terpadu) {
        if (cbLepasRam == null || !cbLepasRam.Checked) {
            return;
        }
        if (terpadu || vramBerjalan || vramPersen < 0d || double.IsNaN(vramPersen)) {
            return;
        }
        // vramPersen is not clamped where it is computed, so it is clamped to 0–100 here. A
        // reading of 104.2 is treated as 100.
        double persen = Math.Min(100d, Math.Max(0d, vramPersen));
        if (persen < AmbangLepasVram()) {
            return;
        }
        int sekarang = Environment.TickCount;
        if (!SudahLewat(sekarang, vramTickTerakhir, 300)) {
            return;
        }
        vramTickTerakhir = sekarang;
        vramBerjalan = true;
        string ambang = AmbangLepasVram().ToString(CultureInfo.InvariantCulture);
        string teksPersen = persen.ToString("0", CultureInfo.InvariantCulture);
        // Unticking cbTanpaTutup lets the script close the apps it finds with -Tutup. When
        // cbTanpaTutup is ticked, or missing, the script only reports them.
        bool tutup = cbTanpaTutup != null && !cbTanpaTutup.Checked;
        Tulis("VRAM " + teksPersen + "% (ambang " + ambang + "%)" + (tutup ? " · menutup aplikasi latar pemakan VRAM" : " · hanya melaporkan, karena aplikasi latar tidak boleh ditutup"));
        string argumen = "-LepasVram -Ambang " + ambang + (tutup ? " -Tutup" : "") + " -VramPersen " + persen.ToString("0.0", CultureInfo.InvariantCulture) + NamaDilindungi();
        if (cbDiscord != null && cbDiscord.Checked) {
            argumen += " -Keep Discord";
        }
        Jalankan(argumen, ln => {
            if (ln.Trim().Length > 0) {
                Tulis(ln);
            }
        }, () => { vramBerjalan = false; });
    }

    private string BerkasLepasRam() {
        return Path.Combine(dirData, "lepas-ram.txt");
    }

    /// <summary>
    /// Saves the checkbox as "1" or "0". Any write error is ignored, so the setting is simply not
    /// saved.
    /// </summary>
    private void SimpanLepasRam() {
        try {
            File.WriteAllText(BerkasLepasRam(), cbLepasRam.Checked ? "1" : "0");
        } catch {
        }
    }

    /// <summary>
    /// Any content other than "0" turns the option on. A missing file or a read error leaves the
    /// checkbox as it is.
    /// </summary>
    private void MuatLepasRam() {
        try {
            if (File.Exists(BerkasLepasRam())) {
                cbLepasRam.Checked = File.ReadAllText(BerkasLepasRam()).Trim() != "0";
            }
        } catch {
        }
    }

    /// <summary>
    /// Shortens a GPU name for the gauge by removing vendor and series words. A result longer than
    /// 18 characters keeps its first 17 characters plus an ellipsis. If stripping leaves nothing,
    /// the full name is returned; null gives a dash.
    /// </summary>
    private static string NamaGpuPendek(string penuh) {
        if (penuh == null) {
            return "—";
        }
        string pendek = penuh.Replace("NVIDIA ", "").Replace("GeForce ", "").Replace("AMD ", "").Replace("Radeon ", "").Replace("Intel ", "").Replace(" Laptop GPU", "").Replace(" GPU", "").Replace("Graphics", "").Trim();
        if (pendek.Length > 18) {
            pendek = pendek.Substring(0, 17).Trim() + "…";
        }
        return pendek.Length != 0 ? pendek : penuh;
    }

    /// <summary>
    /// Builds the CPU clock caption from cpuMhz. Empty or "0" means the clock was not read. Text
    /// that does not parse is shown as it is. A number such as 3600 is grouped in the current
    /// culture, for example 3,600 MHz.
    /// </summary>
    private string GabungKeteranganCpu() {
        if (cpuMhz.Length == 0 || cpuMhz == "0") {
            return "clock tidak terbaca";
        }
        int mhz;
        if (!int.TryParse(cpuMhz, out mhz)) {
            return cpuMhz + " MHz";
        }
        return string.Format("{0:N0} MHz", mhz);
    }

    /// <summary>
    /// Creates the data and tools folders under the local application data folder, then writes the
    /// script and the tool only when needed, so a normal start does not rewrite them.
    /// </summary>
    private void SiapkanData() {
        dirData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sigap");
        if (!Directory.Exists(dirData)) {
            Directory.CreateDirectory(dirData);
        }
        string dirAlat = Path.Combine(dirData, "tools");
        if (!Directory.Exists(dirAlat)) {
            Directory.CreateDirectory(dirAlat);
        }
        psPath = Path.Combine(dirData, "sigap-game.ps1");
        string mesin = AmbilMesin();
        // A leading byte-order mark is removed from the embedded text. File.ReadAllText drops the
        // mark from the file on disk, so without this step the comparison would never match and
        // the script would be rewritten on every start.
        if (mesin.Length > 0 && mesin[0] == '\uFEFF') {
            mesin = mesin.Substring(1);
        }
        bool tulisUlang = true;
        if (File.Exists(psPath)) {
            try {
                tulisUlang = File.ReadAllText(psPath, Encoding.UTF8) != mesin;
            } catch {
                tulisUlang = true;
            }
        }
        if (tulisUlang) {
            // Written with a UTF-8 byte-order mark because Windows PowerShell reads a script
            // without one in the legacy code page, and that would damage any non-ASCII text in it.
            File.WriteAllText(psPath, mesin, new UTF8Encoding(true));
        }
        string presentMon = Path.Combine(dirAlat, "PresentMon.exe");
        // Only the file length is compared. A tool that is missing or a different size is replaced
        // with the embedded bytes.
        if (!File.Exists(presentMon) || new FileInfo(presentMon).Length != AmbilPresentMon().Length) {
            File.WriteAllBytes(presentMon, AmbilPresentMon());
        }
    }

    /// <summary>
    /// Builds the PowerShell start info: no profile, execution policy bypassed for this one run, no
    /// window, both output streams redirected. The argument text is added as it is, so callers
    /// quote names with Berkutip.
    /// </summary>
    private ProcessStartInfo InfoMesin(string argumen) {
        ProcessStartInfo info = new ProcessStartInfo("powershell.exe");
        info.Arguments = "-NoProfile -ExecutionPolicy Bypass -WindowStyle Hidden -File \"" + psPath + "\" " + argumen;
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        info.CreateNoWindow = true;
        return info;
    }

    /// <summary>
    /// Runs the script synchronously and returns everything it wrote to stdout. The calling thread,
    /// usually the UI thread, blocks until stdout closes, then waits up to 20 seconds for the
    /// process to exit. Any exception, including a failed start, gives "".
    /// </summary>
    private string Ambil(string argumen) {
        try {
            using (Process p = Process.Start(InfoMesin(argumen))) {
                // stderr drains in the background, so a full pipe cannot stall the script.
                p.BeginErrorReadLine();
                string keluaran = p.StandardOutput.ReadToEnd();
                p.WaitForExit(20000);
                return keluaran ?? "";
            }
        } catch {
            return "";
        }
    }

    /// <summary>
    /// Appends text to the log from any thread; calls from other threads are marshalled to the UI
    /// thread.
    /// </summary>
    private void Tulis(string teks) {
        if (InvokeRequired) {
            BeginInvoke(new Action(() => Tulis(teks)));
            return;
        }
        // Text is split into lines. The log keeps only the newest 200 lines, dropping the oldest
        // first.
        string bersih = (teks ?? "").Replace("\r", "");
        foreach (string baris in bersih.Split('\n')) {
            catatan.Add(baris);
            if (catatan.Count > 200) {
                catatan.RemoveAt(0);
            }
            // The last non-blank line becomes the status. The label shows at most 127 characters
            // plus an ellipsis when the line is longer than 130; the tooltip keeps the whole line.
            if (baris.Trim().Length != 0) {
                pesanStatus = baris.Trim();
                lblStatus.Text = pesanStatus.Length > 130 ? pesanStatus.Substring(0, 127) + "…" : pesanStatus;
                tips.SetToolTip(lblStatus, pesanStatus);
            }
        }
    }

    /// <summary>
    /// Starts the script without waiting. Each stdout line, and each stderr line prefixed with "!
    /// ", is posted to the UI thread for baris. selesai runs on the UI thread once the process has
    /// exited.
    /// </summary>
    private void Jalankan(string argumen, Action<string> baris, Action selesai) {
        Process p = new Process();
        p.StartInfo = InfoMesin(argumen);
        p.EnableRaisingEvents = true;
        if (baris != null) {
            p.OutputDataReceived += (s, e) => {
                if (e.Data != null) {
                    BeginInvoke(new Action(() => baris(e.Data)));
                }
            };
            p.ErrorDataReceived += (s, e) => {
                if (e.Data != null) {
                    BeginInvoke(new Action(() => baris("! " + e.Data)));
                }
            };
        }
        p.Exited += (s, e) => {
            lock (anak) anak.Remove(p);
            // Waits for the last output lines, so selesai is posted after them.
            p.WaitForExit();
            p.Dispose();
            if (selesai != null) {
                BeginInvoke(selesai);
            }
        };
        // Tracked so OnFormClosing can kill every child that is still running. The lock holds an
        // early Exited back until the entry is added and the reading has begun.
        lock (anak) {
            p.Start();
            anak.Add(p);
            if (baris != null) {
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
            }
        }
    }

    /// <summary>
    /// Reads a number from the parsed script output, trying kunci first and then the fallback key.
    /// Parsing uses the invariant culture without thousands separators, so "12.5" gives 12.5, while
    /// "12,5" fails and the method returns false with nilai set to 0.
    /// </summary>
    private static bool AmbilAngka(Dictionary<string, string> d, string kunci, string cadangan, out double nilai) {
        nilai = 0d;
        string teks = null;
        if (d.ContainsKey(kunci)) {
            teks = d[kunci];
        } else if (cadangan != null && d.ContainsKey(cadangan)) {
            teks = d[cadangan];
        }
        if (teks == null) {
            return false;
        }
        return double.TryParse(teks, NumberStyles.Float, CultureInfo.InvariantCulture, out nilai);
    }

    /// <summary>
    /// Chooses the normal or power-saving profile from the machine summary and sets the refresh
    /// interval to match.
    /// </summary>
    private void AturProfil(Dictionary<string, string> d) {
        double ramTotal;
        double vramTotal;
        bool adaRam = AmbilAngka(d, "ram_total", "ram_total_gb", out ramTotal);
        bool adaVram = AmbilAngka(d, "vram_total", null, out vramTotal);
        bool adaTerpadu = d.ContainsKey("gpu_terpadu");
        // Output with none of these keys leaves the profile and the timer unchanged.
        if (!adaRam && !adaVram && !adaTerpadu) {
            return;
        }
        gpuTerpadu = adaTerpadu && d["gpu_terpadu"] == "ya";
        // Any single condition turns on power-saving mode: less than 12 GB of RAM, less than 4096
        // MB of VRAM, four or fewer logical processors, or integrated graphics. For example, 8 GB
        // of RAM with a dedicated GPU still gives power-saving mode.
        bool hemat = (adaRam && ramTotal > 0d && ramTotal < 12d) || (adaVram && vramTotal > 0d && vramTotal < 4096d) || Environment.ProcessorCount <= 4 || gpuTerpadu;
        string ket = hemat
            ? "Mode hemat: mesin ini " + (adaRam ? ramTotal.ToString("0.#", CultureInfo.InvariantCulture) + " GB RAM" : "RAM kecil")
                + (gpuTerpadu ? ", grafis terpadu (memori dibagi dari RAM)" : "")
                + (adaVram && vramTotal > 0d && !gpuTerpadu ? ", VRAM " + vramTotal.ToString("0", CultureInfo.InvariantCulture) + " MB" : "")
                + ". Angka diperbarui tiap 90 detik supaya aplikasi tidak ikut membebani game dan live."
            : "Profil normal: angka diperbarui tiap 60 detik sekali.";
        // modeHemat is assigned before the checkbox label reads the threshold.
        modeHemat = hemat;
        if (cbLepasRam != null) {
            cbLepasRam.Text = "lepas RAM dan VRAM otomatis ≥" + AmbangLepasRam() + "%";
        }
        profilKet = ket;
        // The timer is changed and the message logged only when the mode changes. The first call
        // always does both, because modeHematTerakhir starts with no value.
        if (modeHematTerakhir.HasValue && modeHematTerakhir.Value == hemat) {
            return;
        }
        modeHematTerakhir = hemat;
        int interval = hemat ? 90000 : 60000;
        if (segarkan.Interval != interval) {
            segarkan.Interval = interval;
        }
        Tulis(ket);
    }

    /// <summary>
    /// Asks the script for a summary made of key=value lines. Repeated keys keep their last value,
    /// while every vram_proses line is collected in a list. All of the results are applied in the
    /// completion callback on the UI thread.
    /// </summary>
    private void MuatRingkas(bool awal) {
        Dictionary<string, string> d = new Dictionary<string, string>();
        List<string> vram = new List<string>();
        Jalankan("-Ringkas", ln => {
            int sama = ln.IndexOf('=');
            // Lines with no '=' or with an empty key, where '=' is the first character, are
            // ignored.
            if (sama <= 0) {
                return;
            }
            string kunci = ln.Substring(0, sama).Trim();
            string nilai = ln.Substring(sama + 1).Trim();
            if (kunci == "vram_proses") {
                vram.Add(nilai);
                return;
            }
            d[kunci] = nilai;
        }, () => {
            if (d.ContainsKey("gpu")) {
                double total = 0d;
                double pakai = 0d;
                // VRAM counts as read only when both values parse, the total is positive and usage
                // is not negative. For example, 3072 used of 8192 gives 37.5 percent.
                bool terbaca = d.ContainsKey("vram_total") && d.ContainsKey("vram_pakai")
                    && double.TryParse(d["vram_total"], NumberStyles.Float, CultureInfo.InvariantCulture, out total)
                    && double.TryParse(d["vram_pakai"], NumberStyles.Float, CultureInfo.InvariantCulture, out pakai)
                    && total > 0d && pakai >= 0d;
                bool terpadu = d.ContainsKey("gpu_terpadu") && d["gpu_terpadu"] == "ya";
                // -1 tells the gauge there is no percentage, either on integrated graphics or when
                // the values could not be read. The history still receives that value.
                gcGrafis.Persen = terbaca && !terpadu ? Math.Min(100d, pakai / total * 100d) : -1d;
                vramPersen = terbaca && !terpadu ? pakai / total * 100d : -1d;
                // Posted instead of called directly, so the VRAM check runs after the gauge
                // updates in this callback.
                BeginInvoke(new Action(() => CekLepasVram(terpadu)));
                gcGrafis.Ket = terpadu
                    ? d["gpu"] + " · grafis terpadu, memori dibagi dari RAM" + (total > 0d ? string.Format(" ({0:0} MB dipesan)", total) : "")
                    : d["gpu"] + " · " + (terbaca ? string.Format("{0:0} dari {1:0} MB", pakai, total) : "VRAM tidak terbaca");
                gcGrafis.BarisANilai = NamaGpuPendek(d["gpu"]);
                gcGrafis.BarisBNilai = terbaca ? string.Format(CultureInfo.GetCultureInfo("id-ID"), "{0:0} / {1:0} MB", pakai, total) : "—";
                gcGrafis.TambahRiwayat(gcGrafis.Persen);
                tips.SetToolTip(gcGrafis, gcGrafis.Ket);
                gcGrafis.Invalidate();
            }
            if (d.ContainsKey("cpu_mhz")) {
                cpuMhz = d["cpu_mhz"];
            }
            // Called after cpuMhz is updated, so the CPU display uses the new clock.
            PerbaruiCpu();
            AturProfil(d);
            if (d.ContainsKey("optimasi_aktif")) {
                bool aktif = d["optimasi_aktif"] == "ya";
                lblMode.Text = (aktif ? "MODE · dioptimalkan" : "MODE · normal") + (modeHemat ? " · hemat" : "");
                lblMode.ForeColor = aktif ? Gaya.Baik : Gaya.Redup;
                lblOptimasi.Text = aktif ? "optimasi aktif · ada catatan undo" : "belum ada perubahan · semua kembali seperti semula";
            }
            if (d.ContainsKey("mode")) {
                tips.SetToolTip(lblMode, profilKet.Length > 0 ? d["mode"] + "\n" + profilKet : d["mode"]);
            }
            if (d.ContainsKey("park_ram") && d.ContainsKey("park_vram")) {
                lblOptimasi.Text = lblOptimasi.Text + " · bisa ditutup: RAM " + d["park_ram"] + " MB · VRAM " + d["park_vram"] + " MB";
            }
            // The per-process VRAM list is logged only on the initial load, not on each timer
            // refresh.
            if (awal && vram.Count > 0) {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Memori grafis per proses (VRAM):");
                foreach (string baris in vram) {
                    sb.AppendLine("  " + baris);
                }
                Tulis(sb.ToString());
            }
        });
    }

    /// <summary>
    /// Adds or removes the logon value that starts this executable with -Otomatis. jalanOtomatis
    /// changes only after the registry write succeeds. A missing key or any error leaves both the
    /// registry and the flag as they were.
    /// </summary>
    private void AturOtomatis(bool pasang) {
        try {
            using (RegistryKey kunci = Registry.CurrentUser.OpenSubKey(KunciRun, true)) {
                if (kunci == null) {
                    return;
                }
                if (pasang) {
                    kunci.SetValue("DewaruciMode", "\"" + Application.ExecutablePath + "\" -Otomatis");
                    jalanOtomatis = true;
                } else {
                    if (kunci.GetValue("DewaruciMode") != null) {
                        kunci.DeleteValue("DewaruciMode", false);
                    }
                    jalanOtomatis = false;
                }
            }
        } catch {
        }
    }

    /// <summary>
    /// Reports whether the logon value exists. A missing key or a read error counts as not
    /// installed.
    /// </summary>
    private bool OtomatisTerpasang() {
        try {
            using (RegistryKey kunci = Registry.CurrentUser.OpenSubKey(KunciRun, false)) {
                return kunci != null && kunci.GetValue("DewaruciMode") != null;
            }
        } catch {
            return false;
        }
    }

    /// <summary>
    /// The same switches are used by the Optimize button and by the re-apply step in CekSisa.
    /// </summary>
    private string SaklarOptimasi() {
        return "-Optimize -BoostOtomatis";
    }

    /// <summary>
    /// The button stays disabled until the script exits. After that the logon entry is installed
    /// and the summary is reloaded, so the mode label shows the new state.
    /// </summary>
    private void Optimalkan() {
        Tulis("");
        Tulis("> optimalkan (tanpa menutup aplikasi)");
        btnOptimalkan.Enabled = false;
        Jalankan(SaklarOptimasi(), ln => Tulis(ln), () => {
            btnOptimalkan.Enabled = true;
            AturOtomatis(true);
            Tulis("selesai. optimasi jalan terus: dipasang ulang otomatis tiap aplikasi dibuka dan ikut menyala bersama Windows. setiap perubahan punya catatan undo — tombol Pulihkan mengembalikannya sekaligus mematikan yang otomatis.");
            MuatRingkas(false);
        });
    }

    /// <summary>
    /// Undoes the recorded changes, then removes the logon entry and resets the restore button's
    /// highlight.
    /// </summary>
    private void Pulihkan() {
        Tulis("");
        Tulis("> pulihkan semua perubahan");
        Jalankan("-Restore", ln => Tulis(ln), () => {
            AturOtomatis(false);
            Tulis("selesai dipulihkan. yang otomatis ikut dimatikan.");
            btnPulihkan.Utama = false;
            btnPulihkan.Terapkan();
            MuatRingkas(false);
        });
    }

    /// <summary>
    /// Any live FPS measurement is stopped first and the history panel hidden. Because of that,
    /// TampilkanRiwayat at the end shows the panel instead of toggling it off.
    /// </summary>
    private void Bandingkan() {
        if (fpsProc != null) {
            HentikanFps();
        }
        panelRiwayat.Visible = false;
        string nama = (cbProses.Text ?? "").Trim();
        if (nama.Length == 0) {
            Tulis("pilih proses dulu di kotak kanan, lalu tekan Bandingkan.");
            return;
        }
        // A process that the script marks with aman=ya is not measured.
        string cek = Ambil("-CekAman " + Berkutip(nama));
        if (cek.Contains("aman=ya")) {
            Tulis("mode aman: " + nama + " ber-anti-cheat, jadi tidak diukur dan tidak ada yang bisa dibandingkan.");
            return;
        }
        Tulis("");
        Tulis("> bandingkan " + nama + ": 3 pasang sebelum/sesudah berselang-seling, masing-masing 10 detik");
        Tulis("  diulang supaya selisih kecil tidak dikira hasil. vonis akhir menyebut apakah selisihnya melewati derau.");
        btnBanding.Enabled = false;
        btnUkur.Enabled = false;
        // Both measuring buttons stay disabled for the whole run, three before/after pairs of 10
        // seconds each. Output lines go through the same parser as the live FPS readout.
        Jalankan("-Bandingkan " + Berkutip(nama) + " -BandingkanDetik 10 -BandingkanUlang 3", ln => BarisFps(ln), () => {
            btnBanding.Enabled = true;
            btnUkur.Enabled = true;
            Tulis("selesai. optimasi pengukuran sudah dilepas.");
            TampilkanRiwayat(1);
            MuatRingkas(false);
        });
    }

    /// <summary>
    /// Launches a game through the script. When background apps may be closed, the user first
    /// confirms a list of the apps that will be closed.
    /// </summary>
    private void JalankanGame() {
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.Title = "Pilih exe game";
        dialog.Filter = "Aplikasi (*.exe)|*.exe|Semua berkas (*.*)|*.*";
        if (dialog.ShowDialog() != DialogResult.OK) {
            return;
        }
        if (!cbTanpaTutup.Checked) {
            string daftar = Ambil("-DaftarParkir" + (cbDiscord.Checked ? " -Keep Discord" : ""));
            List<string> grup = new List<string>();
            foreach (string mentah in daftar.Split('\n')) {
                string baris = mentah.Trim();
                // Each group line has the form grup=name|count|MB. Lines with fewer than three
                // fields are skipped.
                if (baris.StartsWith("grup=")) {
                    string[] bagian = baris.Substring(5).Split('|');
                    if (bagian.Length >= 3) {
                        grup.Add("• " + bagian[0] + " ×" + bagian[1] + "  (" + bagian[2] + " MB)");
                    }
                }
            }
            if (grup.Count == 0) {
                Tulis("tidak ada aplikasi latar yang akan ditutup.");
            } else {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Sebelum game jalan, aplikasi ini akan DITUTUP:");
                sb.AppendLine("");
                int tampil = 0;
                // At most 12 groups are listed. With 15 groups, 12 are shown, followed by a line
                // counting the other 3.
                foreach (string g in grup) {
                    if (tampil >= 12) {
                        break;
                    }
                    sb.AppendLine(g);
                    tampil++;
                }
                if (grup.Count > tampil) {
                    sb.AppendLine("…dan " + (grup.Count - tampil) + " aplikasi lain");
                }
                sb.AppendLine("");
                sb.AppendLine("Perekam dan aplikasi siaran (OBS, TikTok Live Studio, Medal, Streamlabs)");
                sb.AppendLine("tidak pernah ditutup. Semua yang ditutup dibuka lagi saat game keluar.");
                sb.AppendLine("");
                sb.Append("Lanjut menjalankan game?");
                // Declining returns before the game is launched, so nothing is closed.
                if (MessageBox.Show(sb.ToString(), "Dewaruci Mode", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes) {
                    Tulis("dibatalkan sebelum ada yang ditutup.");
                    return;
                }
            }
        }
        string argumen = "-Game \"" + dialog.FileName + "\"";
        if (cbTanpaTutup.Checked) {
            argumen += " -TanpaTutup";
        }
        if (cbDiscord.Checked) {
            argumen += " -Keep Discord";
        }
        Tulis("");
        Tulis("> " + dialog.FileName);
        Jalankan(argumen, ln => Tulis(ln), () => {
            Tulis("sesi selesai, setelan dipulihkan.");
            MuatRingkas(false);
        });
    }

    /// <summary>
    /// Starts the live FPS measurement for the selected process. It does nothing if a measurement
    /// is already running.
    /// </summary>
    private void MulaiFps() {
        panelRiwayat.Visible = false;
        if (fpsProc != null) {
            return;
        }
        string nama = (cbProses.Text ?? "").Trim();
        if (nama.Length == 0) {
            Tulis("belum ada proses yang dipilih. pilih dulu di kotak kanan, lalu tekan Mulai ukur.");
            cbProses.Focus();
            return;
        }
        prosesTerpilih = nama;
        string cek = Ambil("-CekAman " + Berkutip(nama));
        if (cek.Contains("aman=ya")) {
            string saran = "";
            // Only the last saran= line in the check output is used as the suggestion.
            foreach (string baris in cek.Split('\n')) {
                if (baris.TrimStart().StartsWith("saran=")) {
                    saran = baris.Substring(baris.IndexOf('=') + 1).Trim();
                }
            }
            AturFps(null);
            lblFpsRinci.Text = "Mode aman: " + nama + " memakai anti-cheat, jadi pengukuran FPS dilewati. " + saran;
            Tulis("mode aman: " + nama + " tidak diukur (anti-cheat). " + saran);
            return;
        }
        lblFpsRinci.Text = "mengukur " + nama + "…";
        btnUkur.Enabled = false;
        btnBerhenti.Enabled = true;
        // fpsProc being non-null is what marks a measurement as running; the Exited handler in
        // ProsesFps sets it back to null.
        fpsProc = ProsesFps(nama);
    }

    /// <summary>
    /// Shows a value in the large FPS label. Empty text, "--", "-" and the em dash all count as no
    /// value and switch the label to its dimmed placeholder.
    /// </summary>
    private void AturFps(string nilai) {
        string teks = (nilai ?? "").Trim();
        bool ada = teks.Length > 0 && teks != "--" && teks != "-" && teks != "—";
        if (ada) {
            lblFps.Font = Gaya.Angka;
            lblFps.ForeColor = Gaya.Teks;
            lblFps.Text = teks;
            lblFpsKecil.Visible = true;
            // The small label is placed just right of the number and aligned near its bottom, so
            // it follows the width of the number.
            lblFpsKecil.Location = new Point(lblFps.Right + 8, lblFps.Top + lblFps.Height - 30);
            return;
        }
        lblFps.Font = Gaya.AngkaSedang;
        lblFps.ForeColor = Gaya.Redup;
        lblFps.Text = "belum diukur";
        lblFpsKecil.Visible = false;
    }

    /// <summary>
    /// Starts the live measurement with the same locking pattern as Jalankan. stdout is sent to
    /// BarisFps on the UI thread; stderr is read but not shown.
    /// </summary>
    private Process ProsesFps(string nama) {
        Process p = new Process();
        p.StartInfo = InfoMesin("-FpsLive -FpsProses " + Berkutip(nama));
        p.EnableRaisingEvents = true;
        p.OutputDataReceived += (s, e) => {
            if (e.Data == null) {
                return;
            }
            BeginInvoke(new Action(() => BarisFps(e.Data)));
        };
        p.Exited += (s, e) => {
            // As in Jalankan: the lock waits for the start, then the last output lines are read.
            lock (anak) anak.Remove(p);
            p.WaitForExit();
            BeginInvoke(new Action(() => {
                p.Dispose();
                fpsProc = null;
                btnUkur.Enabled = true;
                btnBerhenti.Enabled = false;
                // After Berhenti the result is already shown; another toggle would hide it.
                if (!panelRiwayat.Visible) TampilkanRiwayat(1);
            }));
        };
        lock (anak) {
            p.Start();
            anak.Add(p);
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
        }
        return p;
    }

    /// <summary>
    /// Toggles the history panel: if it is visible, it is hidden without fetching anything.
    /// Otherwise the last jumlah entries are fetched, and empty output leaves the panel hidden. The
    /// last line of the history also becomes the detail caption.
    /// </summary>
    private void TampilkanRiwayat(int jumlah) {
        if (panelRiwayat.Visible) {
            panelRiwayat.Visible = false;
            return;
        }
        string riwayat = Ambil("-Riwayat " + jumlah).Trim();
        if (riwayat.Length == 0) {
            return;
        }
        string[] baris = riwayat.Split('\n');
        lblFpsRinci.Text = baris[baris.Length - 1].Trim();
        panelRiwayat.Text = riwayat;
        panelRiwayat.Visible = true;
        panelRiwayat.BringToFront();
        Tulis(riwayat);
    }

    /// <summary>
    /// Checks state left from an earlier run. The output is searched with regular expressions for
    /// boolean flags and the age in minutes.
    /// </summary>
    private void CekSisa() {
        string sisa = Ambil("-CekSisa");
        bool optimasiAktif = Regex.IsMatch(sisa, "\"optimasi_aktif\"\\s*:\\s*true");
        bool sesiTertinggal = Regex.IsMatch(sisa, "\"sesi_tertinggal\"\\s*:\\s*true");
        bool sesiBerjalan = Regex.IsMatch(sisa, "\"sesi_berjalan\"\\s*:\\s*true");
        Match umur = Regex.Match(sisa, "\"umur_menit\"\\s*:\\s*(\\d+)");
        // Optimization that is still recorded as active, with no game session running, is applied
        // again, and the logon entry is installed if it is missing.
        if (optimasiAktif && !sesiBerjalan) {
            jalanOtomatis = OtomatisTerpasang();
            Jalankan(SaklarOptimasi(), ln => {
                if (ln.Trim().Length > 0) {
                    Tulis(ln);
                }
            }, () => {
                if (!OtomatisTerpasang()) {
                    AturOtomatis(true);
                }
                jalanOtomatis = OtomatisTerpasang();
                lblFpsRinci.Text = "Optimasi aktif dan dijaga otomatis" + (umur.Success ? " (sejak " + umur.Groups[1].Value + " menit lalu)" : "") + (jalanOtomatis ? " · menyala bersama Windows" : "");
            });
        } else if (!optimasiAktif) {
            jalanOtomatis = OtomatisTerpasang();
        }
        // A leftover session offers a restore, but not when the form started hidden, where no
        // dialog is shown.
        if (sesiTertinggal && !MulaiTersembunyi && MessageBox.Show("Sesi game sebelumnya tertinggal dan prosesnya sudah berhenti. Pulihkan semua sekarang?", "Dewaruci Mode", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
            Pulihkan();
        }
    }

    /// <summary>
    /// Sends one script output line to the FPS display. Summary lines are checked first, then
    /// per-sample lines, then the safe-mode notice. Anything else is logged, except that a line
    /// identical to the previous one is dropped.
    /// </summary>
    private void BarisFps(string ln) {
        Match ringkas = reRingkas.Match(ln);
        if (ringkas.Success) {
            // Only a summary line whose first group is "ringkas" updates the big number, taken
            // from group 5; other summary lines change only the caption and the log.
            if (ringkas.Groups[1].Value == "ringkas") {
                AturFps(ringkas.Groups[5].Value);
            }
            lblFpsRinci.Text = ln;
            Tulis(ln);
            return;
        }
        Match fps = reFps.Match(ln);
        if (fps.Success) {
            AturFps(fps.Groups[1].Value);
            double nilai;
            // Only positive values that parse are added to the chart, so a zero reading is still
            // shown but not plotted.
            if (double.TryParse(fps.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out nilai) && nilai > 0d) {
                grafik.Tambah(nilai);
            }
            lblFpsRinci.Text = "1% low " + fps.Groups[2].Value + " · 0,1% low " + fps.Groups[3].Value + " · " + fps.Groups[4].Value + " ms · " + fps.Groups[5].Value + " sampel · " + fps.Groups[6].Value.Trim();
            return;
        }
        if (ln.StartsWith("Mode aman")) {
            AturFps(null);
            lblFpsRinci.Text = ln;
            return;
        }
        if (ln != barisTerakhir) {
            Tulis(ln);
            barisTerakhir = ln;
        }
    }

    /// <summary>
    /// taskkill with /T /F force-ends the process and every process it started, so anything the
    /// script launched also ends.
    /// </summary>
    private static void MatikanPohon(int pid) {
        Process.Start(new ProcessStartInfo("taskkill.exe", "/PID " + pid + " /T /F") { CreateNoWindow = true, UseShellExecute = false });
    }

    /// <summary>
    /// Stops the live measurement. The script is asked to save live data before the process tree is
    /// killed, because killing it ends the process that holds the data. Afterwards the history is
    /// shown, a CSV is requested and each simpan= path is logged.
    /// </summary>
    private void HentikanFps() {
        if (fpsProc == null) {
            return;
        }
        Ambil("-SimpanLive");
        try {
            // A process that has already exited can make this call throw; the error is ignored.
            MatikanPohon(fpsProc.Id);
        } catch {
        }
        btnBerhenti.Enabled = false;
        btnUkur.Enabled = true;
        TampilkanRiwayat(1);
        string hasil = Ambil("-SimpanCsv");
        foreach (string baris in hasil.Split('\n')) {
            if (baris.TrimStart().StartsWith("simpan=")) {
                Tulis("rekaman disimpan: " + baris.Substring(baris.IndexOf('=') + 1).Trim());
            }
        }
    }

    /// <summary>
    /// A running measurement saves its live data before the children are killed, as in HentikanFps.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e) {
        if (fpsProc != null) {
            Ambil("-SimpanLive");
        }
        // Exited handlers remove entries from anak under the same lock, so they wait until every
        // process here has been told to end.
        lock (anak) {
            foreach (Process p in anak.ToArray()) {
                try {
                    MatikanPohon(p.Id);
                } catch {
                }
            }
            // After the list is cleared, Exited handlers that acquire the lock later find nothing
            // to remove.
            anak.Clear();
        }
        fpsProc = null;
        base.OnFormClosing(e);
    }

    /// <summary>
    /// Fills the process picker with the distinct running image names, each with ".exe" added,
    /// sorted with the current culture. A process that fails while its name is read is skipped, and
    /// each Process object is disposed.
    /// </summary>
    private void IsiProses() {
        try {
            Process[] semua = Process.GetProcesses();
            List<string> nama = new List<string>();
            foreach (Process p in semua) {
                try {
                    string exe = p.ProcessName + ".exe";
                    if (!nama.Contains(exe)) {
                        nama.Add(exe);
                    }
                } catch {
                } finally {
                    p.Dispose();
                }
            }
            nama.Sort();
            foreach (string n in nama) {
                cbProses.TambahItem(n);
            }
        } catch {
        }
    }

    /// <summary>
    /// Returns the status text: the measurement target while FPS is being measured, otherwise the
    /// script path.
    /// </summary>
    private string StatusSekarang() {
        string status = "siap · mesin: " + psPath;
        if (fpsProc != null) {
            status = "mengukur FPS · " + prosesTerpilih;
        }
        return status;
    }
}
