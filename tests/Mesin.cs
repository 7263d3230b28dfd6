// Menjalankan mesin (sigap-game.ps1 dari sumber program) di folder data sementara, dan proses tiruan.

internal sealed class Mesin : System.IDisposable
{
    public readonly string Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mesin-" + System.Guid.NewGuid().ToString("N"));
    readonly System.Collections.Generic.List<System.Diagnostics.Process> tiruan = new System.Collections.Generic.List<System.Diagnostics.Process>();

    public Mesin()
    {
        System.IO.Directory.CreateDirectory(Folder);
        string teks = (string)JendelaUji.Jenis.GetMethod("AmbilMesin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        System.IO.File.WriteAllText(Berkas("sigap-game.ps1"), teks.TrimStart('\uFEFF'), new System.Text.UTF8Encoding(true));
    }

    public string Berkas(string nama) { return System.IO.Path.Combine(Folder, nama); }

    // gpuIni: isi berkas deskripsi GPU untuk tiruan CIM; null memakai stubs/gpu.ini.
    public string Jalankan(string argumen, string gpuIni = null)
    {
        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("powershell.exe", "-NoProfile -ExecutionPolicy Bypass -File \"" + Berkas("sigap-game.ps1") + "\" " + argumen);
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

    // Salinan sleep dengan nama lain: proses yang berjalan di bawah nama itu.
    public System.Diagnostics.Process Tiruan(string nama, int detik = 120)
    {
        string exe = Berkas(nama);
        if (!System.IO.File.Exists(exe))
        {
            System.IO.File.Copy("/bin/sleep", exe);
            System.Diagnostics.Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
        }
        System.Diagnostics.Process p = System.Diagnostics.Process.Start(exe, detik.ToString());
        tiruan.Add(p);
        System.Threading.Thread.Sleep(100);
        return p;
    }

    public void Dispose()
    {
        foreach (System.Diagnostics.Process p in tiruan) { try { p.Kill(); } catch (System.Exception) { } }
        System.IO.Directory.Delete(Folder, true);
    }
}
