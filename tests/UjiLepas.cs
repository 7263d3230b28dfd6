// Pelepasan RAM dan VRAM otomatis (-LepasRam, -LepasVram) dan kotak centangnya.

public class UjiLepas
{
    [Xunit.Fact]
    public void RamDiAtasAmbangDilepasSekaliDalamLimaMenit()
    {
        using (JendelaUji j = new JendelaUji(null))
        {
            // The program is expected to release RAM at this value.
            j.Panggil("CekLepasRam", 95);
            Xunit.Assert.True(j.Tunggu(() => j.Catatan().Contains("RAM dilepas (ambang")));
            // Baris standby datang sesudah baris RAM.
            Xunit.Assert.True(j.Tunggu(() => j.Catatan().Contains("standby list dibersihkan."), 10));
            // The release must finish first, so the second call is held back by the time gate and
            // not just by the running flag.
            Xunit.Assert.True(j.Tunggu(() => !(bool)j.Medan("lepasBerjalan")));
            int sebelum = j.Catatan().Split('\n').Length;
            j.Panggil("CekLepasRam", 95);
            // No new log line appears, so the second call inside the interval released nothing.
            Xunit.Assert.Equal(sebelum, j.Catatan().Split('\n').Length);
        }
    }

    [Xunit.Fact]
    public void VramDiAtasAmbangDilaporkanAtauDitutup()
    {
        using (Mesin m = new Mesin())
        {
            System.IO.File.WriteAllText(m.Berkas("gpu.ini"), "nama=NVIDIA GeForce GTX 1650\nvram_mb=1024\ndasar_mb=100\nproses=chrome:700\n");
            // The program reads its GPU data from this file. The finally block clears the variable
            // so later tests do not see it.
            System.Environment.SetEnvironmentVariable("DEWARUCI_GPU", m.Berkas("gpu.ini"));
            try
            {
                System.Diagnostics.Process chrome = m.Tiruan("chrome");
                using (JendelaUji j = new JendelaUji(null))
                {
                    // "Jangan tutup aplikasi latar" tercentang sejak awal: ringkasan pertama hanya melapor.
                    Xunit.Assert.True(j.Tunggu(() => j.Catatan().Contains("memegang VRAM: chrome.exe ×1 · 700 MB VRAM")));
                    Xunit.Assert.False(chrome.HasExited);
                    Xunit.Assert.True(j.Tunggu(() => !(bool)j.Medan("vramBerjalan")));
                    j.Baca(() => ((System.Windows.Forms.CheckBox)j.Medan("cbTanpaTutup")).Checked = false);
                    // Clearing the last run time lets MuatRingkas act again right away instead of
                    // waiting for the interval.
                    j.AturMedan("vramTickTerakhir", 0);
                    j.Panggil("MuatRingkas", false);
                    Xunit.Assert.True(j.Tunggu(() => j.Catatan().Contains("ditutup: chrome.exe ×1 · 700 MB VRAM")));
                    Xunit.Assert.True(chrome.WaitForExit(5000));
                }
            }
            finally { System.Environment.SetEnvironmentVariable("DEWARUCI_GPU", null); }
        }
    }

    [Xunit.Fact]
    public void KeepDanLindungiTidakDitutupDanBerhentiDiBawahAmbang()
    {
        using (Mesin m = new Mesin())
        {
            System.Diagnostics.Process chrome = m.Tiruan("chrome"), discord = m.Tiruan("Discord"), spotify = m.Tiruan("Spotify"), zoom = m.Tiruan("Zoom"), slack = m.Tiruan("Slack");
            // Trace: starting from 100% of 1000 MB, closing the 300 MB process leaves 70%, which
            // is not under -Ambang 70. Closing the 100 MB one leaves 60%, which is, so the 50 MB
            // process keeps running.
            string keluaran = m.Jalankan("-LepasVram -Ambang 70 -Tutup -VramPersen 100 -Keep Discord -Lindungi Spotify.exe",
                "nama=NVIDIA GeForce RTX 3050\nvram_mb=1000\ndasar_mb=0\nproses=chrome:300\nproses=Discord:400\nproses=Spotify:350\nproses=Zoom:100\nproses=Slack:50\n");
            Xunit.Assert.Contains("ditutup: chrome.exe ×1 · 300 MB VRAM\nditutup: Zoom.exe ×1 · 100 MB VRAM\nVRAM kini sekitar 60%", keluaran);
            Xunit.Assert.True(chrome.WaitForExit(5000) && zoom.WaitForExit(5000));
            // The kept and the protected processes survive even though they hold the most VRAM.
            Xunit.Assert.False(discord.HasExited || spotify.HasExited || slack.HasExited);
        }
    }

    [Xunit.Fact]
    public void KotakCentangDisimpanDanDibacaLagi()
    {
        string berkas = System.IO.Path.Combine(JendelaUji.DirData, "lepas-ram.txt");
        using (JendelaUji j = new JendelaUji(() => System.IO.File.WriteAllText(berkas, "0")))
        {
            System.Windows.Forms.CheckBox kotak = (System.Windows.Forms.CheckBox)j.Medan("cbLepasRam");
            // A stored "0" starts the box unchecked.
            Xunit.Assert.False(j.Baca(() => kotak.Checked));
            // Tidak dicentang: tidak ada pelepasan walau di atas ambang.
            j.Panggil("CekLepasRam", 95);
            // The last release time stays 0, so no release ran.
            Xunit.Assert.Equal(0, (int)j.Medan("lepasTickTerakhir"));
            j.Baca(() => kotak.Checked = true);
            // Checking the box writes "1" right away.
            Xunit.Assert.Equal("1", System.IO.File.ReadAllText(berkas));
        }
    }
}
