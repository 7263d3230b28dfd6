// Pengukuran FPS: live, berhenti, riwayat, bandingkan dan mode aman (-CekAman, -FpsLive, -SimpanLive,
// -SimpanCsv, -Riwayat, -Bandingkan).

public class UjiFps
{
    /// <summary>
    /// Sets Text inside Baca so the combo box is changed on its own thread. DeclaredOnly limits the
    /// lookup to the Text declared on the box's runtime type.
    /// </summary>
    static void AturProses(JendelaUji j, string nama)
    {
        object kotak = j.Medan("cbProses");
        j.Baca(() => { kotak.GetType().GetProperty("Text", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly).SetValue(kotak, nama); return 0; });
    }

    static double AngkaFps(JendelaUji j)
    {
        double nilai;
        // Parsing uses the invariant culture, so "61.5" reads the same everywhere. Any non-number
        // gives -1, which fails every "> 30" check.
        return double.TryParse(j.Teks("lblFps"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out nilai) ? nilai : -1;
    }

    [Xunit.Fact]
    public void ProsesDariArgumenLangsungDiukurLaluBerhentiMenyimpan()
    {
        using (Mesin m = new Mesin())
        {
            m.Tiruan("gamesaya");
            // A process name given as the argument starts measuring at launch, without any click.
            using (JendelaUji j = new JendelaUji(null, "gamesaya.exe"))
            {
                object grafik = j.Medan("grafik");
                // Waits until the label shows more than 30 and the chart's Sampel list holds at
                // least two values.
                Xunit.Assert.True(j.Tunggu(() => AngkaFps(j) > 30 && ((System.Collections.Generic.List<double>)grafik.GetType().GetField("Sampel").GetValue(grafik)).Count >= 2));
                Xunit.Assert.Contains("sampel · gamesaya.exe · ", j.Teks("lblFpsRinci"));
                // The measuring process is captured before stopping, because the field is cleared
                // afterwards.
                object ukur = j.Medan("fpsProc");
                j.Baca(() => { ((System.Windows.Forms.Button)j.Medan("btnBerhenti")).PerformClick(); return 0; });
                Xunit.Assert.True(j.Tunggu(() => j.Catatan().Contains("rekaman disimpan: ")));
                Xunit.Assert.Contains("| gamesaya.exe | ", System.IO.File.ReadAllText(System.IO.Path.Combine(JendelaUji.DirData, "riwayat.txt")));
                Xunit.Assert.Single(System.IO.Directory.GetFiles(System.IO.Path.Combine(JendelaUji.DirData, "rekaman"), "gamesaya-*.csv"));
                Xunit.Assert.True(j.Tunggu(() => j.Medan("fpsProc") == null));
                // Pengukuran yang selesai tidak lagi didaftar untuk dimatikan saat jendela ditutup.
                Xunit.Assert.DoesNotContain(ukur, (System.Collections.Generic.List<System.Diagnostics.Process>)j.Medan("anak"));
                // Gives the window time to show the history panel after saving.
                System.Threading.Thread.Sleep(500);
                Xunit.Assert.True(j.Baca(() => ((System.Windows.Forms.Control)j.Medan("panelRiwayat")).Visible));
            }
        }
    }

    [Xunit.Fact]
    public void RiwayatDitampilkanLaluDisembunyikan()
    {
        // The history file is written after the data folder is emptied, so it survives.
        using (JendelaUji j = new JendelaUji(() => System.IO.File.WriteAllLines(System.IO.Path.Combine(JendelaUji.DirData, "riwayat.txt"), new[] { "baris satu", "baris dua" })))
        {
            // Only direct children of panelFps are searched, matched by the exact text "Riwayat".
            System.Windows.Forms.Button tombol = j.Baca(() => { foreach (System.Windows.Forms.Control c in ((System.Windows.Forms.Control)j.Medan("panelFps")).Controls) if (c.Text == "Riwayat") return (System.Windows.Forms.Button)c; return null; });
            System.Windows.Forms.TextBox panel = (System.Windows.Forms.TextBox)j.Medan("panelRiwayat");
            j.Baca(() => { tombol.PerformClick(); return 0; });
            Xunit.Assert.True(j.Baca(() => panel.Visible));
            // Carriage returns are removed because the text box may hold CRLF line endings.
            Xunit.Assert.Equal("baris satu\nbaris dua", j.Baca(() => panel.Text).Replace("\r", ""));
            // The detail label shows the last history line.
            Xunit.Assert.Equal("baris dua", j.Teks("lblFpsRinci"));
            j.Baca(() => { tombol.PerformClick(); return 0; });
            Xunit.Assert.False(j.Baca(() => panel.Visible));
        }
    }

    [Xunit.Fact]
    public void BandingkanMenghasilkanDuaRingkasDanMelepasOptimasi()
    {
        using (Mesin m = new Mesin())
        {
            m.Tiruan("gamesaya");
            using (JendelaUji j = new JendelaUji(null))
            {
                AturProses(j, "gamesaya.exe");
                j.Baca(() => { ((System.Windows.Forms.Button)j.Medan("btnBanding")).PerformClick(); return 0; });
                // The comparison runs two measurements, so the wait is raised to 150 seconds.
                Xunit.Assert.True(j.Tunggu(() => j.Catatan().Contains("selesai. optimasi pengukuran sudah dilepas."), 150));
                string catatan = j.Catatan();
                Xunit.Assert.Matches("ringkas: sebelum [0-9.]+ fps \\(median [0-9.]+\\) -> sesudah [0-9.]+ fps \\(median ([0-9.]+)\\) \\| delta -?[0-9.]+ fps \\| derau [0-9.]+ \\| ", catatan);
                Xunit.Assert.Contains("ringkas_low1: sebelum ", catatan);
                // Live measuring keeps going after the comparison.
                Xunit.Assert.True(AngkaFps(j) > 30);
                // A missing undo file and the Balanced plan together show that the temporary
                // optimisation was undone.
                Xunit.Assert.False(System.IO.File.Exists(System.IO.Path.Combine(JendelaUji.DirData, "undo.json")));
                Xunit.Assert.Contains("(Balanced)", JendelaUji.RencanaDaya());
            }
        }
    }

    [Xunit.Fact]
    public void GameBerAntiCheatMasukModeAman()
    {
        using (JendelaUji j = new JendelaUji(null))
        {
            // The program treats this process name as using anti-cheat.
            AturProses(j, "VALORANT-Win64-Shipping.exe");
            j.Panggil("MulaiFps");
            Xunit.Assert.StartsWith("Mode aman: VALORANT-Win64-Shipping.exe memakai anti-cheat", j.Teks("lblFpsRinci"));
            // In safe mode no measuring process is started.
            Xunit.Assert.Null(j.Medan("fpsProc"));
        }
    }

    [Xunit.Fact]
    public void LowMemakaiPersentilDanBatasJumlahBingkai()
    {
        using (Mesin m = new Mesin())
        {
            string keluaran = m.Panggil("$a = [double[]](@(10) * 98 + @(50) * 2); $b = [double[]](@(10) * 99); $c = [double[]](@(10) * 998 + @(100) * 2); "
                + "(Hitung-Statistik $a).Low1; (Hitung-Statistik $a).Low01; (Hitung-Statistik $b).Low1; (Hitung-Statistik $c).Low01; (Hitung-Statistik $c).Low1; (Hitung-Statistik $a).Fps.ToString('0.00', $budaya)");
            // Worked numbers. $a has 100 frames, 98 at 10 ms and 2 at 50 ms. Its average is 10.8
            // ms, giving 92.59 fps, and its 1% low is 1000/50 = 20.0. Its 0.1% low is "-" because
            // 100 frames are too few for it. $b has only 99 frames, so its 1% low is also "-". In
            // $c's 1000 frames, the two 100 ms frames set the 0.1% low at 10.0 but fall outside
            // the 1% low, which stays at 100.0.
            Xunit.Assert.Equal("20.0\n-\n-\n10.0\n100.0\n92.59\n", keluaran);
        }
    }

    [Xunit.Fact]
    public void VonisMenimbangSelisihTerhadapDerau()
    {
        using (Mesin m = new Mesin())
        {
            string[] baris = m.Panggil("Baris-Ringkas 'ringkas' @(60, 61, 59) @(65, 66, 64); Baris-Ringkas 'ringkas' @(60, 61, 59) @(61, 60, 61); Baris-Ringkas 'ringkas_low1' @(60, 61, 59) @(50, 52, 51)").Split('\n');
            // The before values average 60 and the after values 65, so the delta of 5.0 is larger
            // than the noise of 2.0 and counts as faster.
            Xunit.Assert.Equal("ringkas: sebelum 60.0 fps (median 60.0) -> sesudah 65.0 fps (median 65.0) | delta 5.0 fps | derau 2.0 | lebih cepat: optimasi menambah FPS", baris[0]);
            // The after values average about 60.7, so the delta of 0.7 stays under the noise of
            // 2.0 and the verdict is no real difference.
            Xunit.Assert.EndsWith("| delta 0.7 fps | derau 2.0 | selisih masih di dalam derau: tidak ada beda yang nyata", baris[1]);
            Xunit.Assert.StartsWith("ringkas_low1: ", baris[2]);
            // The 1% low line drops from 60 to 51, so it counts as slower.
            Xunit.Assert.EndsWith("| lebih lambat: optimasi mengurangi FPS", baris[2]);
        }
    }

    [Xunit.Fact]
    public void TangkapanLiveDiringkasSekali()
    {
        using (Mesin m = new Mesin())
        {
            // Two frames of 20 ms and 30 ms average 25 ms, which is 40.0 fps. That is too few
            // frames for either low value.
            System.IO.File.WriteAllText(m.Berkas("live.csv"), "Application,msBetweenPresents\ngamesaya.exe,20\ngamesaya.exe,30\n");
            Xunit.Assert.Contains("| gamesaya.exe | 40.0 fps | 1% low - | 0,1% low - | 25.00 ms | 2 sampel | 0 s", m.Jalankan("-SimpanLive"));
            // The second call prints nothing, and the history keeps one line, so the same capture
            // is summarised only once.
            Xunit.Assert.Equal("", m.Jalankan("-SimpanLive"));
            Xunit.Assert.Single(System.IO.File.ReadAllLines(m.Berkas("riwayat.txt")));
            // The saved file name carries an 8-digit date and a 6-digit time.
            Xunit.Assert.Matches("^simpan=.*/rekaman/gamesaya-[0-9]{8}-[0-9]{6}\\.csv\n$", m.Jalankan("-SimpanCsv"));
        }
    }
}
