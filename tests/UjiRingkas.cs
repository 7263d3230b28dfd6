// Ringkasan mesin (-Ringkas, -CekSisa, -CekLisensi) dan yang ditampilkan jendela darinya.

public class UjiRingkas
{
    /// <summary>
    /// Checks that the window fills the graphics and CPU cards, the mode tooltip and the license
    /// log line, reaching private fields by name and reflection.
    /// </summary>
    [Xunit.Fact]
    public void JendelaMenampilkanGpuClockModeDanLisensi()
    {
        using (JendelaUji j = new JendelaUji(null))
        {
            object grafis = j.Medan("gcGrafis");
            // Waiting for the GPU name first lets the later reads assume the summary has arrived.
            Xunit.Assert.True(j.Tunggu(() => (string)grafis.GetType().GetField("BarisANilai").GetValue(grafis) == "RTX 3060"));
            // The second graphics row is used memory over the 6144 MB total.
            Xunit.Assert.Matches("^[0-9]+ / 6144 MB$", j.Baca(() => (string)grafis.GetType().GetField("BarisBNilai").GetValue(grafis)));
            object cpu = j.Medan("gcCpu");
            Xunit.Assert.Matches("MHz$", j.Baca(() => (string)cpu.GetType().GetField("BarisBNilai").GetValue(cpu)));
            Xunit.Assert.StartsWith("Balanced", j.Baca(() => ((System.Windows.Forms.ToolTip)j.Medan("tips")).GetToolTip((System.Windows.Forms.Control)j.Medan("lblMode"))));
            Xunit.Assert.Contains("lisensi  ·  belum ada lisensi terpasang", j.Catatan());
        }
    }

    /// <summary>
    /// The three integrated or low-memory names expect "ya"; the 8192 MB discrete card expects
    /// "tidak".
    /// </summary>
    [Xunit.Theory]
    [Xunit.InlineData("Intel(R) UHD Graphics 620", 1024, "ya")]
    [Xunit.InlineData("AMD Radeon(TM) Graphics", 2048, "ya")]
    [Xunit.InlineData("NVIDIA GeForce MX110", 256, "ya")]
    [Xunit.InlineData("AMD Radeon RX 6600", 8192, "tidak")]
    public void GpuTerpaduMenurutNamaAtauMemori(string nama, int mb, string terpadu)
    {
        using (Mesin m = new Mesin())
            Xunit.Assert.Contains("gpu_terpadu=" + terpadu + "\n", m.Jalankan("-Ringkas", "nama=" + nama + "\nvram_mb=" + mb + "\ndasar_mb=100\n"));
    }

    [Xunit.Fact]
    public void VramPerProsesTerbesarDuluDanParkirDijumlah()
    {
        using (Mesin m = new Mesin())
        {
            // Two chrome fakes share the single chrome:600 entry, so each counts 600 MB.
            System.Diagnostics.Process a = m.Tiruan("chrome"), b = m.Tiruan("chrome"), c = m.Tiruan("Discord");
            string keluaran = m.Jalankan("-Ringkas", "nama=NVIDIA GeForce RTX 4070\nvram_mb=12288\ndasar_mb=500\nproses=chrome:600\nproses=Discord:900\n");
            // Processes are listed largest first: Discord at 900 MB, then both chrome at 600 MB.
            Xunit.Assert.Matches("vram_proses=Discord.exe \\(pid " + c.Id + "\\): 900 MB\nvram_proses=chrome.exe \\(pid [0-9]+\\): 600 MB\nvram_proses=chrome.exe", keluaran);
            // Used VRAM is the 500 MB base plus 900 + 600 + 600 = 2600.
            Xunit.Assert.Contains("vram_pakai=2600\n", keluaran);
            // Parked VRAM is the process sum without the base, 2100.
            Xunit.Assert.Contains("park_vram=2100\n", keluaran);
        }
    }

    [Xunit.Fact]
    public void CekSisaMembacaUndoDanSesi()
    {
        using (Mesin m = new Mesin())
        {
            // With no undo or session file, every flag is false and the age is zero.
            Xunit.Assert.Contains("{\"optimasi_aktif\":false,\"sesi_tertinggal\":false,\"sesi_berjalan\":false,\"umur_menit\":0}", m.Jalankan("-CekSisa"));
            // An undo file dated 30 minutes ago marks optimization active with umur_menit 30.
            System.IO.File.WriteAllText(m.Berkas("undo.json"), "{\"dibuat\":\"" + System.DateTime.Now.AddMinutes(-30).ToString("o") + "\"}");
            // A session pid of a live fake counts as running.
            System.IO.File.WriteAllText(m.Berkas("sesi.json"), "{\"pid\":" + m.Tiruan("game").Id + "}");
            Xunit.Assert.Contains("{\"optimasi_aktif\":true,\"sesi_tertinggal\":false,\"sesi_berjalan\":true,\"umur_menit\":30}", m.Jalankan("-CekSisa"));
            // A pid with no running process marks the session as left behind.
            System.IO.File.WriteAllText(m.Berkas("sesi.json"), "{\"pid\":999999}");
            Xunit.Assert.Contains("\"sesi_tertinggal\":true,\"sesi_berjalan\":false", m.Jalankan("-CekSisa"));
        }
    }
}
