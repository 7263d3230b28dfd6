// Menjalankan program seperti Main menjalankannya, di utasnya sendiri, dan membaca isinya lewat refleksi.

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs one instance of the program per test. Parallel runs are turned off above because every
/// instance shares the data folder, the Run registry value, the active power plan and the static
/// kunciSatu.
/// </summary>
internal sealed class JendelaUji : System.IDisposable
{
    /// <summary>
    /// Passing true makes a wrong or unloadable assembly-qualified name throw as soon as the class
    /// is first used, not later as a null.
    /// </summary>
    public static readonly System.Type Jenis = System.Type.GetType("Jendela, DewaruciMode", true);
    /// <summary>
    /// Covers public and non-public members, both instance and static, so private fields, the
    /// static Main and static flags can all be reached.
    /// </summary>
    const System.Reflection.BindingFlags Semua = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;
    public static readonly string DirData = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "sigap");
    public System.Windows.Forms.Form Form;
    readonly System.Threading.Thread utas;

    // Folder data dikosongkan dulu (kecuali yang disiapkan lewat siapkan), lalu Main berjalan dengan args.
    public JendelaUji(System.Action siapkan, params string[] args)
    {
        // Deleting recursively and then recreating gives every test an empty folder. Anything
        // siapkan writes afterwards survives.
        if (System.IO.Directory.Exists(DirData)) System.IO.Directory.Delete(DirData, true);
        System.IO.Directory.CreateDirectory(DirData);
        // Rencana daya tiruan kembali ke Balanced dan Run key kosong.
        System.IO.File.Delete(System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("HOME"), ".powercfg-aktif"));
        // The value is checked first, because DeleteValue throws on a value that does not exist.
        if (NilaiRun() != null) using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KunciRun, true)) k.DeleteValue("DewaruciMode");
        if (siapkan != null) siapkan();
        // The wait loop below needs the main window to be visible, so the start-hidden flag is
        // cleared before Main runs.
        Jenis.GetField("MulaiTersembunyi", Semua).SetValue(null, false);
        // Main takes a string array, so args is wrapped as the single element of the argument
        // array.
        utas = new System.Threading.Thread(() => Jenis.GetMethod("Main", Semua).Invoke(null, new object[] { args }));
        // Windows Forms and its common dialogs need a single-threaded apartment.
        utas.SetApartmentState(System.Threading.ApartmentState.STA);
        // A background thread cannot keep the test process alive if Main never returns.
        utas.IsBackground = true;
        utas.Start();
        System.DateTime batas = System.DateTime.Now.AddSeconds(60);
        // Polls every 100 ms for up to 60 seconds. It takes a form of exactly the program's window
        // type that already has a handle and is visible.
        while (Form == null && System.DateTime.Now < batas)
        {
            System.Threading.Thread.Sleep(100);
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                if (f.GetType() == Jenis && f.IsHandleCreated && f.Visible) Form = f;
        }
        if (Form == null) throw new System.TimeoutException("jendela tidak muncul");
    }

    const string KunciRun = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";

    public static object NilaiRun()
    {
        // GetValue returns null when the value is absent; the tests use that null to mean no
        // autostart entry.
        using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KunciRun)) return k.GetValue("DewaruciMode");
    }

    public static string RencanaDaya()
    {
        // Standard output can only be redirected when shell execute is off. The output names the
        // active plan in parentheses, which is what the tests match, for example "(Balanced)".
        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("powercfg.exe", "/getactivescheme") { UseShellExecute = false, RedirectStandardOutput = true };
        using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(info)) return p.StandardOutput.ReadToEnd();
    }

    /// <summary>
    /// Control.Invoke runs the delegate on the window's own thread, blocks until it finishes and
    /// rethrows its exception. Calls already on that thread run directly, so nested Medan calls
    /// inside Baca work.
    /// </summary>
    public T Baca<T>(System.Func<T> baca) { return (T)Form.Invoke(baca); }

    public object Medan(string nama) { return Baca(() => Jenis.GetField(nama, Semua).GetValue(Form)); }

    /// <summary>
    /// Wrapped as a function that returns null so the same Invoke path can be reused.
    /// </summary>
    public void AturMedan(string nama, object nilai) { Baca<object>(() => { Jenis.GetField(nama, Semua).SetValue(Form, nilai); return null; }); }

    /// <summary>
    /// Blocks until the method returns. If the method opens a modal dialog, call it through
    /// BeginInvoke instead and answer the dialog with Jawab.
    /// </summary>
    public object Panggil(string nama, params object[] args) { return Baca(() => Jenis.GetMethod(nama, Semua).Invoke(Form, args)); }

    public string Teks(string nama) { return Baca(() => ((System.Windows.Forms.Control)Jenis.GetField(nama, Semua).GetValue(Form)).Text); }

    // Semua baris yang sudah ditulis ke catatan, digabung.
    public string Catatan() { return Baca(() => string.Join("\n", (System.Collections.Generic.List<string>)Jenis.GetField("catatan", Semua).GetValue(Form))); }

    /// <summary>
    /// Checks the condition on the window's thread every 200 ms. Returns false once the given
    /// number of seconds has passed, 30 by default.
    /// </summary>
    public bool Tunggu(System.Func<bool> syarat, int detik = 30)
    {
        System.DateTime batas = System.DateTime.Now.AddSeconds(detik);
        while (System.DateTime.Now < batas)
        {
            if (Baca(syarat)) return true;
            System.Threading.Thread.Sleep(200);
        }
        return false;
    }

    // Menunggu dialog (bukan jendela utama) muncul, mengisinya bila perlu, lalu menekan tombolnya;
    // mengembalikan teks dialog.
    public static System.Threading.Tasks.Task<string> Jawab(string tombol, System.Action<System.Windows.Forms.Form> isi = null)
    {
        // Runs on the thread pool, so it can be started before the dialog exists, even before the
        // constructor returns.
        return System.Threading.Tasks.Task.Run(() =>
        {
            System.DateTime batas = System.DateTime.Now.AddSeconds(60);
            while (System.DateTime.Now < batas)
            {
                System.Threading.Thread.Sleep(300);
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                {
                    // Skips the main window and any form that is not yet shown.
                    if (f.GetType() == Jenis || !f.IsHandleCreated || !f.Visible) continue;
                    System.Windows.Forms.Button b = Tombol(f, tombol);
                    if (b == null) continue;
                    // Filling the dialog, reading its text and clicking all happen in one call on
                    // the dialog's thread, so the text is read before the click closes it.
                    return (string)f.Invoke(new System.Func<string>(() =>
                    {
                        if (isi != null) isi(f);
                        string teks = Teks(f);
                        b.PerformClick();
                        return teks;
                    }));
                }
            }
            throw new System.TimeoutException("dialog tidak muncul");
        });
    }

    /// <summary>
    /// Depth-first search. The mnemonic marker "&amp;" is removed so "&amp;Open" matches "Open".
    /// </summary>
    static System.Windows.Forms.Button Tombol(System.Windows.Forms.Control c, string teks)
    {
        foreach (System.Windows.Forms.Control anak in c.Controls)
        {
            if (anak is System.Windows.Forms.Button && anak.Text.Replace("&", "") == teks) return (System.Windows.Forms.Button)anak;
            System.Windows.Forms.Button b = Tombol(anak, teks);
            if (b != null) return b;
        }
        return null;
    }

    /// <summary>
    /// The call Teks(f) above resolves to this static overload by its Control argument. Every
    /// string is joined with newlines: the control's Text, then its own declared non-public string
    /// fields, then each child recursively.
    /// </summary>
    static string Teks(System.Windows.Forms.Control c)
    {
        string hasil = c.Text;
        // Kotak pesan Mono menggambar pesannya sendiri dari medan teks, bukan dari kontrol.
        foreach (System.Reflection.FieldInfo f in c.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly))
            if (f.FieldType == typeof(string)) hasil += "\n" + f.GetValue(c);
        foreach (System.Windows.Forms.Control anak in c.Controls) hasil += "\n" + Teks(anak);
        return hasil;
    }

    public void Dispose()
    {
        // Failures are ignored, for example when the window is already closed.
        try { Form.Invoke(new System.Action(Form.Close)); } catch (System.Exception) { }
        // Waits at most 20 seconds. Because the thread is a background thread, a Main that is
        // still running cannot block the end of the process.
        utas.Join(20000);
        // Main memegang kunciSatu sampai proses selesai; uji berikutnya perlu kunci yang baru.
        System.Threading.Mutex kunci = (System.Threading.Mutex)Jenis.GetField("kunciSatu", Semua).GetValue(null);
        if (kunci != null) kunci.Dispose();
        Jenis.GetField("kunciSatu", Semua).SetValue(null, null);
    }
}
