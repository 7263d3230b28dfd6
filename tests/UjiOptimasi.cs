// Optimalkan, Pulihkan dan optimasi tertinggal saat mulai (-Optimize -BoostOtomatis, -Restore).

public class UjiOptimasi
{
    /// <summary>
    /// In /proc/&lt;pid&gt;/stat, the text after the closing parenthesis starts with a space. Index
    /// 17 of that split is therefore field 19, the nice value.
    /// </summary>
    static string Nice(System.Diagnostics.Process p) { return System.IO.File.ReadAllText("/proc/" + p.Id + "/stat").Split(')')[1].Split(' ')[17]; }

    [Xunit.Fact]
    public void OptimalkanLaluPulihkanDariTombol()
    {
        using (JendelaUji j = new JendelaUji(null))
        {
            j.Baca(() => { ((System.Windows.Forms.Button)j.Medan("btnOptimalkan")).PerformClick(); return 0; });
            Xunit.Assert.True(j.Tunggu(() => j.Teks("lblMode").StartsWith("MODE · dioptimalkan")));
            Xunit.Assert.Contains("(High performance)", JendelaUji.RencanaDaya());
            Xunit.Assert.True(System.IO.File.Exists(System.IO.Path.Combine(JendelaUji.DirData, "undo.json")));
            // Optimising also registers autostart with the "-Otomatis" argument.
            Xunit.Assert.Contains("-Otomatis", (string)JendelaUji.NilaiRun());

            j.Baca(() => { ((System.Windows.Forms.Button)j.Medan("btnPulihkan")).PerformClick(); return 0; });
            Xunit.Assert.True(j.Tunggu(() => j.Teks("lblMode").StartsWith("MODE · normal")));
            Xunit.Assert.Contains("(Balanced)", JendelaUji.RencanaDaya());
            Xunit.Assert.False(System.IO.File.Exists(System.IO.Path.Combine(JendelaUji.DirData, "undo.json")));
            // Restoring removes the autostart value entirely.
            Xunit.Assert.Null(JendelaUji.NilaiRun());
        }
    }

    [Xunit.Fact]
    public void OptimasiTertinggalDipasangLagiSaatMulai()
    {
        // The "o" format writes a round-trip timestamp five minutes in the past, which the label
        // later reports as "5 menit lalu".
        string undo = "{\"dibuat\":\"" + System.DateTime.Now.AddMinutes(-5).ToString("o") + "\",\"rencana\":{\"Guid\":\"381b4222-f694-41f0-9685-ff5bb260df2e\",\"Nama\":\"Balanced\"},\"prioritas\":[]}";
        using (JendelaUji j = new JendelaUji(() => System.IO.File.WriteAllText(System.IO.Path.Combine(JendelaUji.DirData, "undo.json"), undo)))
        {
            // The snapshot left from an earlier run is applied again at startup, and autostart is
            // turned on.
            Xunit.Assert.True(j.Tunggu(() => j.Teks("lblFpsRinci") == "Optimasi aktif dan dijaga otomatis (sejak 5 menit lalu) · menyala bersama Windows"));
            Xunit.Assert.Contains("(High performance)", JendelaUji.RencanaDaya());
            Xunit.Assert.NotNull(JendelaUji.NilaiRun());
        }
    }

    [Xunit.Fact]
    public void DipasangDuaKaliTetapMenyimpanKeadaanPertama()
    {
        using (Mesin m = new Mesin())
        {
            System.Diagnostics.Process.Start("powercfg.exe", "/setactive SCHEME_BALANCED").WaitForExit();
            m.Jalankan("-Optimize");
            // Reads the creation time of the first snapshot. The pattern allows spaces after the
            // colon.
            string dibuat = System.Text.RegularExpressions.Regex.Match(System.IO.File.ReadAllText(m.Berkas("undo.json")), "\"dibuat\": *\"([^\"]+)\"").Groups[1].Value;
            System.Diagnostics.Process.Start("powercfg.exe", "/setactive SCHEME_MAX").WaitForExit();
            // Running the optimisation again from a different plan must not overwrite the first
            // snapshot.
            m.Jalankan("-Optimize");
            string undo = System.IO.File.ReadAllText(m.Berkas("undo.json"));
            Xunit.Assert.Contains("\"Nama\": \"Balanced\"", undo);
            Xunit.Assert.Contains(dibuat, undo);
            Xunit.Assert.Contains("-> Balanced", m.Jalankan("-Restore"));
        }
    }

    [Xunit.Fact]
    public void BoostHanyaMenurunkanDaftarParkirDanPulihkanMelewatiYangBerhenti()
    {
        using (Mesin m = new Mesin())
        {
            System.Diagnostics.Process chrome = m.Tiruan("chrome"), spotify = m.Tiruan("Spotify"), lain = m.Tiruan("notepad");
            m.Jalankan("-Optimize -BoostOtomatis");
            // Only processes on the parking list get nice 10. Other processes stay at 0.
            Xunit.Assert.Equal("10", Nice(chrome));
            Xunit.Assert.Equal("0", Nice(lain));
            // Killing a boosted process before restoring checks that restoring skips it without
            // mentioning it.
            spotify.Kill();
            spotify.WaitForExit();
            string keluaran = m.Jalankan("-Restore");
            Xunit.Assert.Equal("0", Nice(chrome));
            Xunit.Assert.DoesNotContain("Spotify", keluaran);
            Xunit.Assert.False(System.IO.File.Exists(m.Berkas("undo.json")));
        }
    }
}
