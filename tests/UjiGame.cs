// Jalankan Game dan sesi yang tertinggal (-DaftarParkir, -Game, -Restore).

public class UjiGame
{
    // Program singkat yang dipilih sebagai game.
    static string Game(Mesin m)
    {
        // The script exits after two seconds, so the game session ends on its own.
        System.IO.File.WriteAllText(m.Berkas("game.sh"), "#!/bin/sh\nsleep 2\n");
        // WaitForExit makes sure the file is executable before it is chosen.
        System.Diagnostics.Process.Start("chmod", "+x \"" + m.Berkas("game.sh") + "\"").WaitForExit();
        return m.Berkas("game.sh");
    }

    // Mengisi dialog pilih berkas dengan jalur lalu menekan Open.
    static System.Action<System.Windows.Forms.Form> IsiBerkas(string jalur)
    {
        return f =>
        {
            System.Collections.Generic.Stack<System.Windows.Forms.Control> sisa = new System.Collections.Generic.Stack<System.Windows.Forms.Control>();
            sisa.Push(f);
            while (sisa.Count > 0)
            {
                System.Windows.Forms.Control c = sisa.Pop();
                System.Windows.Forms.ComboBox kotak = c as System.Windows.Forms.ComboBox;
                // Only an exact, editable ComboBox gets the path. Boxes set to DropDownList and
                // subclasses are left alone. The button is clicked later, by Jawab.
                if (kotak != null && kotak.GetType() == typeof(System.Windows.Forms.ComboBox) && kotak.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown) kotak.Text = jalur;
                foreach (System.Windows.Forms.Control anak in c.Controls) sisa.Push(anak);
            }
        };
    }

    /// <summary>
    /// The name has no ".exe", as GetProcessesByName expects.
    /// </summary>
    static System.Diagnostics.Process[] Berjalan(string nama) { return System.Diagnostics.Process.GetProcessesByName(nama); }

    [Xunit.Fact]
    public void GameMenutupAplikasiLatarLaluMembukanyaLagi()
    {
        using (Mesin m = new Mesin())
        {
            System.Diagnostics.Process chrome = m.Tiruan("chrome");
            string game = Game(m);
            using (JendelaUji j = new JendelaUji(null))
            {
                // Unchecked means background applications do get closed for the session.
                j.Baca(() => ((System.Windows.Forms.CheckBox)j.Medan("cbTanpaTutup")).Checked = false);
                // BeginInvoke is needed because JalankanGame opens modal dialogs. A blocking
                // Panggil would not return until they closed.
                j.Form.BeginInvoke(new System.Action(() => j.Panggil("JalankanGame")));
                // The file dialog is answered first; only then does the confirmation listing the
                // applications to close appear.
                JendelaUji.Jawab("Open", IsiBerkas(game)).Wait();
                string konfirmasi = JendelaUji.Jawab("Yes").Result;
                Xunit.Assert.Contains("• chrome.exe ×1  (", konfirmasi);
                Xunit.Assert.True(j.Tunggu(() => j.Catatan().Contains("sesi selesai, setelan dipulihkan."), 60));
                Xunit.Assert.Contains("ditutup: chrome.exe ×1", j.Catatan());
                // The original process has exited, and exactly one process with that name runs
                // again, so it was reopened after the game.
                Xunit.Assert.True(chrome.HasExited);
                Xunit.Assert.Single(Berjalan("chrome"));
                Xunit.Assert.False(System.IO.File.Exists(System.IO.Path.Combine(JendelaUji.DirData, "sesi.json")));
                Xunit.Assert.False(System.IO.File.Exists(System.IO.Path.Combine(JendelaUji.DirData, "undo.json")));
                Xunit.Assert.Contains("(Balanced)", JendelaUji.RencanaDaya());
            }
        }
    }

    [Xunit.Fact]
    public void JanganTutupMembiarkanAplikasiLatar()
    {
        using (Mesin m = new Mesin())
        {
            System.Diagnostics.Process chrome = m.Tiruan("chrome");
            string game = Game(m);
            using (JendelaUji j = new JendelaUji(null))
            {
                // Left at its default, the checkbox keeps background applications open, so only
                // the file dialog is answered.
                j.Form.BeginInvoke(new System.Action(() => j.Panggil("JalankanGame")));
                JendelaUji.Jawab("Open", IsiBerkas(game)).Wait();
                Xunit.Assert.True(j.Tunggu(() => j.Catatan().Contains("sesi selesai, setelan dipulihkan."), 60));
                Xunit.Assert.DoesNotContain("ditutup:", j.Catatan());
                Xunit.Assert.False(chrome.HasExited);
            }
        }
    }

    [Xunit.Fact]
    public void SesiTertinggalDipulihkanSaatMulai()
    {
        using (Mesin m = new Mesin())
        {
            string sesi = "{\"game\":\"/tmp/game.exe\",\"pid\":999999,\"buka\":[\"" + m.Salinan("Spotify") + "\"],\"optimasi_sesi\":false}";
            // Started before the constructor, because the question appears during startup and the
            // constructor blocks until the main window is visible.
            System.Threading.Tasks.Task<string> tanya = JendelaUji.Jawab("Yes");
            using (JendelaUji j = new JendelaUji(() => System.IO.File.WriteAllText(System.IO.Path.Combine(JendelaUji.DirData, "sesi.json"), sesi)))
            {
                Xunit.Assert.Contains("Sesi game sebelumnya tertinggal", tanya.Result);
                Xunit.Assert.True(j.Tunggu(() => j.Catatan().Contains("selesai dipulihkan.")));
                Xunit.Assert.Contains("dibuka lagi: Spotify", j.Catatan());
                Xunit.Assert.Single(Berjalan("Spotify"));
                Xunit.Assert.False(System.IO.File.Exists(System.IO.Path.Combine(JendelaUji.DirData, "sesi.json")));
            }
        }
    }

    [Xunit.Fact]
    public void KeepTetapTerbukaDanOptimasiLamaDibiarkan()
    {
        using (Mesin m = new Mesin())
        {
            System.Diagnostics.Process discord = m.Tiruan("Discord");
            m.Tiruan("chrome");
            // The kept name is left out, so only one group remains to close.
            Xunit.Assert.StartsWith("jumlah=1\ngrup=chrome.exe|1|", m.Jalankan("-DaftarParkir -Keep Discord"));
            System.Diagnostics.Process.Start("powercfg.exe", "/setactive SCHEME_BALANCED").WaitForExit();
            // Optimisation is applied before the game, so the session finds it already active and
            // leaves it on.
            m.Jalankan("-Optimize");
            string keluaran = m.Jalankan("-Game \"" + Game(m) + "\" -Keep Discord");
            Xunit.Assert.Contains("ditutup: chrome.exe ×1\noptimasi sudah aktif dan dibiarkan.", keluaran);
            Xunit.Assert.False(discord.HasExited);
            Xunit.Assert.True(System.IO.File.Exists(m.Berkas("undo.json")));
            Xunit.Assert.Contains("(High performance)", JendelaUji.RencanaDaya());
            // Undoes the optimisation so the power plan is back where the next tests expect it.
            m.Jalankan("-Restore");
        }
    }
}
