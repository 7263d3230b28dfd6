// Menjalankan mesin (sigap-game.ps1 dari sumber program) di folder data sementara, dan proses tiruan.

internal sealed class Mesin : System.IDisposable
{
    public readonly string Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mesin-" + System.Guid.NewGuid().ToString("N"));

    public Mesin()
    {
        System.IO.Directory.CreateDirectory(Folder);
        string teks = (string)JendelaUji.Jenis.GetMethod("AmbilMesin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        System.IO.File.WriteAllText(Berkas("sigap-game.ps1"), teks.TrimStart('\uFEFF'), new System.Text.UTF8Encoding(true));
        System.IO.Directory.CreateDirectory(Berkas("tools"));
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(Berkas("tools"), "PresentMon.exe"), (byte[])JendelaUji.Jenis.GetMethod("AmbilPresentMon", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null));
    }

    public string Berkas(string nama) { return System.IO.Path.Combine(Folder, nama); }

    // gpuIni: isi berkas deskripsi GPU untuk tiruan CIM; null memakai stubs/gpu.ini.
    public string Jalankan(string argumen, string gpuIni = null)
    {
        return Mulai("-File \"" + Berkas("sigap-game.ps1") + "\" " + argumen, gpuIni);
    }

    // Memanggil fungsi mesin sendiri: skrip dimuat tanpa saklar, lalu perintah dijalankan.
    public string Panggil(string perintah)
    {
        return Mulai("-Command \". '" + Berkas("sigap-game.ps1") + "'; " + perintah.Replace("\"", "\\\"") + "\"", null);
    }

    string Mulai(string argumen, string gpuIni)
    {
        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("powershell.exe", "-NoProfile -ExecutionPolicy Bypass " + argumen);
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        if (gpuIni != null)
        {
            System.IO.File.WriteAllText(Berkas("gpu.ini"), gpuIni);
            info.EnvironmentVariables["DEWARUCI_GPU"] = Berkas("gpu.ini");
        }
        using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(info))
        {
            string keluaran = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return keluaran.Replace("\r", "");
        }
    }

    // Program kecil yang diam sampai dihentikan, disalin dengan nama lain: proses yang berjalan di
    // bawah nama itu, dan yang bisa dibuka lagi tanpa argumen. Seperti aplikasi jendela, ia tidak
    // memegang keluaran mesin yang membukanya.
    static readonly string diam = Diam();

    static string Diam()
    {
        string exe = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "diam-" + System.Guid.NewGuid().ToString("N"));
        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("gcc", "-x c -o \"" + exe + "\" -");
        info.UseShellExecute = false;
        info.RedirectStandardInput = true;
        using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(info))
        {
            p.StandardInput.Write("#include <unistd.h>\nint main(void) { close(1); close(2); for (;;) pause(); }\n");
            p.StandardInput.Close();
            p.WaitForExit();
        }
        return exe;
    }

    public string Salinan(string nama)
    {
        string exe = Berkas(nama);
        if (!System.IO.File.Exists(exe))
        {
            System.IO.File.Copy(diam, exe);
            System.Diagnostics.Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
        }
        return exe;
    }

    public System.Diagnostics.Process Tiruan(string nama)
    {
        System.Diagnostics.Process p = System.Diagnostics.Process.Start(Salinan(nama));
        System.Threading.Thread.Sleep(100);
        return p;
    }

    public static void Hentikan(string nama)
    {
        foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcessesByName(nama)) { try { p.Kill(); } catch (System.Exception) { } }
        // Yatim yang dimatikan masih terdaftar sampai dituai; uji berikutnya tidak boleh melihatnya.
        for (int i = 0; i < 50 && System.Diagnostics.Process.GetProcessesByName(nama).Length > 0; i++) System.Threading.Thread.Sleep(100);
    }

    public void Dispose()
    {
        // Juga yang dibuka lagi oleh mesin: semua proses dengan nama salinan di folder ini.
        foreach (string exe in System.IO.Directory.GetFiles(Folder)) Hentikan(System.IO.Path.GetFileName(exe));
        System.IO.Directory.Delete(Folder, true);
    }
}
