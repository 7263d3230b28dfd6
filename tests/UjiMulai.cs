// Uji awal: program mulai seperti Main memulainya dan jendelanya lengkap.

public class UjiMulai
{
    [Xunit.Fact]
    public void JendelaMunculDenganKartuDanTombol()
    {
        using (JendelaUji j = new JendelaUji(null))
        {
            foreach (string nama in new[] { "gcCpu", "gcRam", "gcGrafis", "panelFps", "btnOptimalkan", "btnPulihkan", "btnGame", "btnUkur", "btnBerhenti", "btnBanding", "lblMode" })
                Xunit.Assert.True(j.Baca(() => ((System.Windows.Forms.Control)JendelaUji.Jenis.GetField(nama, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(j.Form)).Visible), nama);
            // Beban CPU terbaca setelah satu detak jam.
            Xunit.Assert.True(j.Tunggu(() => (double)j.Medan("gcCpu").GetType().GetField("Persen").GetValue(j.Medan("gcCpu")) >= 0, 10));
            Xunit.Assert.True(j.Baca(() => System.IO.File.Exists(System.IO.Path.Combine(JendelaUji.DirData, "sigap-game.ps1"))));
        }
    }

    [Xunit.Fact]
    public void OtomatisMulaiTerkecil()
    {
        // Mono meminta X mengecilkan jendela, tetapi tanpa pengelola jendela yang menurutinya keadaan itu
        // tidak terbaca kembali; yang diuji adalah tanda yang dibaca Shown.
        using (JendelaUji j = new JendelaUji(null, "-Otomatis"))
            Xunit.Assert.True((bool)JendelaUji.Jenis.GetField("MulaiTersembunyi").GetValue(null));
    }

    [Xunit.Fact]
    public void KeluaranMesinDibacaSampaiHabis()
    {
        using (JendelaUji j = new JendelaUji(null))
        {
            // Baris yang ditulis tepat sebelum mesin keluar tiba sebelum selesai; balapannya diulang
            // beberapa kali.
            string mesin = System.IO.Path.Combine(JendelaUji.DirData, "sigap-game.ps1");
            System.IO.File.WriteAllText(mesin, "[Console]::Out.Write(\"`n\" * 100000)");
            for (int k = 0; k < 3; k++)
            {
                System.Collections.Generic.List<string> baris = new System.Collections.Generic.List<string>();
                int saatSelesai = -1;
                j.Panggil("Jalankan", "", new System.Action<string>(baris.Add), new System.Action(() => saatSelesai = baris.Count));
                Xunit.Assert.True(j.Tunggu(() => saatSelesai >= 0, 60));
                Xunit.Assert.Equal(100000, saatSelesai);
            }
            // Galat yang melebihi pipa tidak menahan panggilan yang menunggu keluaran.
            System.IO.File.WriteAllText(mesin, "[Console]::Error.Write('x' * 200000); 'ok'");
            System.Threading.Tasks.Task<object> ambil = System.Threading.Tasks.Task.Run(() => JendelaUji.Jenis.GetMethod("Ambil", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(j.Form, new object[] { "" }));
            Xunit.Assert.True(ambil.Wait(30000));
            Xunit.Assert.Equal("ok", ((string)ambil.Result).Trim());
        }
    }
}
