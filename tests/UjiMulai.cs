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
}
