# Mesin Dewaruci Mode: semua kerja sistem lewat sini. Jendela menjalankannya sebagai
# powershell.exe -File sigap-game.ps1 -Saklar dan membaca baris-baris yang dicetaknya.
param(
    [switch]$CekLisensi,
    [switch]$Ringkas,
    [switch]$CekSisa,
    [switch]$Optimize,
    [switch]$BoostOtomatis,
    [switch]$Restore,
    [switch]$LepasRam,
    [int]$Ambang = 70,
    [switch]$PurgeStandby,
    [string]$Lindungi = '',
    [switch]$LepasVram,
    [switch]$Tutup,
    [double]$VramPersen = -1,
    [string]$Keep = '',
    [string]$CekAman = '',
    [switch]$FpsLive,
    [string]$FpsProses = '',
    [switch]$SimpanLive,
    [switch]$SimpanCsv,
    [int]$Riwayat = 0,
    [string]$Bandingkan = '',
    [int]$BandingkanDetik = 10,
    [int]$BandingkanUlang = 3,
    [switch]$DaftarParkir,
    [string]$Game = '',
    [switch]$TanpaTutup
)

# Folder data: tempat skrip ini ditulis oleh Jendela.
$dirData = $PSScriptRoot
$berkasUndo = Join-Path $dirData 'undo.json'
$berkasSesi = Join-Path $dirData 'sesi.json'
$budaya = [Globalization.CultureInfo]::InvariantCulture
$guidTinggi = '8c5e7fda-e8bf-4a96-9a85-a6e23a8c635c'

# Daftar parkir: aplikasi latar yang boleh ditutup dan dibuka lagi. Perekam dan aplikasi siaran
# (OBS, TikTok LIVE Studio, Medal, Streamlabs) tidak pernah masuk daftar ini.
$aplikasiParkir = @('chrome', 'msedge', 'firefox', 'opera', 'brave', 'Spotify', 'Discord', 'Telegram', 'WhatsApp', 'Teams', 'ms-teams', 'Slack', 'Zoom', 'OneDrive', 'Dropbox')

function Nama-Polos([string]$nama) {
    return ($nama.Trim() -replace '\.exe$', '')
}

# Proses daftar parkir yang sedang jalan, tanpa -Keep dan -Lindungi.
function Ambil-ProsesParkir {
    $kecuali = @(@($Keep, $Lindungi) | Where-Object { $_ } | ForEach-Object { Nama-Polos $_ })
    @(Get-Process | Where-Object { $aplikasiParkir -contains $_.ProcessName -and $kecuali -notcontains $_.ProcessName })
}

function Baca-Json([string]$berkas) {
    if (-not (Test-Path $berkas)) { return $null }
    try { return (Get-Content $berkas -Raw -Encoding UTF8 | ConvertFrom-Json) } catch { return $null }
}

function Proses-Jalan($id) {
    return ($null -ne $id -and $null -ne (Get-Process -Id ([int]$id) -ErrorAction SilentlyContinue))
}

# Kartu grafis dengan memori khusus terbesar, pemakaiannya, dan apakah ia grafis terpadu.
function Baca-Gpu {
    $kartu = @(Get-CimInstance Win32_VideoController -ErrorAction SilentlyContinue) | Sort-Object { [double]$_.AdapterRAM } -Descending | Select-Object -First 1
    if (-not $kartu) { return $null }
    $totalMb = [math]::Round([double]$kartu.AdapterRAM / 1MB)
    $pakai = 0.0
    foreach ($m in @(Get-CimInstance Win32_PerfFormattedData_GPUPerformanceCounters_GPUAdapterMemory -ErrorAction SilentlyContinue)) { $pakai += [double]$m.DedicatedUsage }
    $terpadu = ($kartu.Name -match 'Intel.*\b(UHD|HD|Iris)\b') -or ($kartu.Name -match '^\s*AMD Radeon(\(TM\))? Graphics\s*$') -or ($totalMb -lt 512)
    return [pscustomobject]@{ Nama = $kartu.Name.Trim(); TotalMb = $totalMb; PakaiMb = [math]::Round($pakai / 1MB); Terpadu = $terpadu }
}

# VRAM khusus per pid, dijumlah dari instans pid_<id>_luid_..._phys_N.
function Baca-VramProses {
    $hasil = @{}
    foreach ($m in @(Get-CimInstance Win32_PerfFormattedData_GPUPerformanceCounters_GPUProcessMemory -ErrorAction SilentlyContinue)) {
        if ($m.Name -match '^pid_(\d+)_') {
            $id = [int]$Matches[1]
            if (-not $hasil.ContainsKey($id)) { $hasil[$id] = 0.0 }
            $hasil[$id] += [double]$m.DedicatedUsage
        }
    }
    return $hasil
}

function Rencana-Aktif {
    $teks = (powercfg.exe /getactivescheme) -join ' '
    if ($teks -match 'GUID:\s*([0-9a-fA-F-]+)\s*\((.+)\)') { return [pscustomobject]@{ Guid = $Matches[1]; Nama = $Matches[2].Trim() } }
    return $null
}

function Periksa-Lisensi {
    $berkas = Join-Path $dirData 'lisensi.txt'
    if (-not (Test-Path $berkas)) { 'lisensi | belum ada lisensi terpasang'; return }
    $isi = @{}
    foreach ($baris in Get-Content $berkas -Encoding UTF8) {
        if ($baris -match '^\s*([^=]+?)\s*=\s*(.*?)\s*$') { $isi[$Matches[1]] = $Matches[2] }
    }
    $berlaku = [datetime]::MinValue
    if (-not [datetime]::TryParseExact([string]$isi['berlaku'], 'yyyy-MM-dd', $budaya, [Globalization.DateTimeStyles]::None, [ref]$berlaku)) {
        "lisensi | $($isi['nama']) | tanggal berlaku tidak terbaca"; return
    }
    $tanggal = $berlaku.ToString('yyyy-MM-dd', $budaya)
    if ([datetime]::Today -gt $berlaku) { "lisensi | $($isi['nama']) | kedaluwarsa sejak $tanggal" }
    else { "lisensi | $($isi['nama']) | berlaku sampai $tanggal" }
}

function Tulis-Ringkas {
    $gpu = Baca-Gpu
    $vram = Baca-VramProses
    if ($gpu) {
        "gpu=$($gpu.Nama)"
        "vram_total=$($gpu.TotalMb)"
        "vram_pakai=$($gpu.PakaiMb)"
        'gpu_terpadu=' + $(if ($gpu.Terpadu) { 'ya' } else { 'tidak' })
    }
    foreach ($isi in $vram.GetEnumerator() | Sort-Object Value -Descending) {
        $p = Get-Process -Id $isi.Key -ErrorAction SilentlyContinue
        if ($p -and $isi.Value -gt 0) { "vram_proses=$($p.ProcessName).exe (pid $($isi.Key)): $([math]::Round($isi.Value / 1MB)) MB" }
    }
    $cpu = @(Get-CimInstance Win32_Processor -ErrorAction SilentlyContinue) | Select-Object -First 1
    if ($cpu) { "cpu_mhz=$([int]$cpu.CurrentClockSpeed)" }
    $sistem = Get-CimInstance Win32_ComputerSystem -ErrorAction SilentlyContinue
    if ($sistem) { 'ram_total=' + ([double]$sistem.TotalPhysicalMemory / 1GB).ToString('0.0', $budaya) }
    'optimasi_aktif=' + $(if (Test-Path $berkasUndo) { 'ya' } else { 'tidak' })
    $rencana = Rencana-Aktif
    if ($rencana) { "mode=$($rencana.Nama)" }
    $parkir = Ambil-ProsesParkir
    $ram = 0.0; $vramParkir = 0.0
    foreach ($p in $parkir) {
        $ram += $p.WorkingSet64
        if ($vram.ContainsKey($p.Id)) { $vramParkir += $vram[$p.Id] }
    }
    "park_ram=$([math]::Round($ram / 1MB))"
    "park_vram=$([math]::Round($vramParkir / 1MB))"
}

function Periksa-Sisa {
    $undo = Baca-Json $berkasUndo
    $sesi = Baca-Json $berkasSesi
    $umur = 0
    if ($undo -and $undo.dibuat) { $umur = [math]::Max(0, [int][math]::Floor(((Get-Date) - [datetime]$undo.dibuat).TotalMinutes)) }
    $jalan = $sesi -and (Proses-Jalan $sesi.pid)
    $hasil = [ordered]@{
        optimasi_aktif = (Test-Path $berkasUndo)
        sesi_tertinggal = [bool]($sesi -and -not $jalan)
        sesi_berjalan = [bool]$jalan
        umur_menit = $umur
    }
    $hasil | ConvertTo-Json -Compress
}

function Simpan-Json($isi, [string]$berkas) {
    $isi | ConvertTo-Json -Depth 5 | Set-Content $berkas -Encoding UTF8
}

# Rencana daya ke High performance; dengan -BoostOtomatis aplikasi daftar parkir turun ke BelowNormal.
# undo.json menyimpan keadaan sebelum optimasi pertama: dipasang lagi, ia hanya menambah proses baru.
function Jalankan-Optimasi {
    $undo = Baca-Json $berkasUndo
    $rencana = Rencana-Aktif
    if (-not $undo) {
        $undo = [pscustomobject]@{ dibuat = (Get-Date).ToString('s', $budaya); rencana = $rencana; prioritas = @() }
    }
    if ($rencana -and $rencana.Guid -ne $guidTinggi) {
        powercfg.exe /setactive SCHEME_MIN | Out-Null
        "rencana daya: $($rencana.Nama) -> High performance"
    }
    $catatan = @($undo.prioritas | Where-Object { $_ })
    if ($BoostOtomatis) {
        foreach ($p in Ambil-ProsesParkir) {
            if ($catatan | Where-Object { $_.pid -eq $p.Id -and $_.nama -eq $p.ProcessName }) { continue }
            try {
                $sebelum = [string]$p.PriorityClass
                if ($sebelum -eq 'BelowNormal') { continue }
                $p.PriorityClass = 'BelowNormal'
                $catatan += [pscustomobject]@{ pid = $p.Id; nama = $p.ProcessName; prioritas = $sebelum }
                "prioritas turun: $($p.ProcessName).exe (pid $($p.Id)) $sebelum -> BelowNormal"
            } catch { "prioritas tidak bisa diubah: $($p.ProcessName).exe (pid $($p.Id))" }
        }
    }
    $undo.prioritas = $catatan
    Simpan-Json $undo $berkasUndo
    "optimasi aktif. catatan undo ada di $berkasUndo"
}

# Mengembalikan semua yang dicatat undo.json, lalu menghapusnya.
function Pulihkan-Optimasi {
    $undo = Baca-Json $berkasUndo
    if (-not $undo) { return }
    $kini = Rencana-Aktif
    if ($undo.rencana -and (-not $kini -or $kini.Guid -ne $undo.rencana.Guid)) {
        powercfg.exe /setactive $undo.rencana.Guid | Out-Null
        "rencana daya: $(if ($kini) { $kini.Nama }) -> $($undo.rencana.Nama)"
    }
    foreach ($c in @($undo.prioritas | Where-Object { $_ })) {
        # Proses yang sudah berhenti, atau pid yang kini dipakai proses lain, dilewati.
        $p = Get-Process -Id $c.pid -ErrorAction SilentlyContinue
        if (-not $p -or $p.ProcessName -ne $c.nama) { continue }
        try {
            $p.PriorityClass = $c.prioritas
            "prioritas kembali: $($c.nama).exe (pid $($c.pid)) -> $($c.prioritas)"
        } catch { "prioritas tidak bisa dikembalikan: $($c.nama).exe (pid $($c.pid))" }
    }
    Remove-Item $berkasUndo -ErrorAction SilentlyContinue
}

# Langkah akhir sesi game: buka lagi aplikasi yang ditutup, lepas optimasi bila sesi yang
# memasangnya, lalu hapus sesi.json.
function Akhiri-Sesi($sesi) {
    foreach ($jalur in @($sesi.buka | Where-Object { $_ })) {
        try {
            Start-Process -FilePath $jalur -WorkingDirectory (Split-Path $jalur) | Out-Null
            "dibuka lagi: $(Split-Path $jalur -Leaf)"
        } catch { "gagal membuka lagi: $jalur" }
    }
    if ($sesi.optimasi_sesi) { Pulihkan-Optimasi }
    Remove-Item $berkasSesi -ErrorAction SilentlyContinue
}

function Jalankan-Pulihkan {
    if (-not (Test-Path $berkasUndo) -and -not (Test-Path $berkasSesi)) { 'tidak ada yang perlu dipulihkan.'; return }
    $sesi = Baca-Json $berkasSesi
    if ($sesi) { 'sesi game tertinggal: memulihkan ' + (Split-Path ([string]$sesi.game) -Leaf); Akhiri-Sesi $sesi }
    Remove-Item $berkasSesi -ErrorAction SilentlyContinue
    Pulihkan-Optimasi
    'semua perubahan sudah dipulihkan.'
}
function Siapkan-Win32 {
    if ('SigapWin32' -as [type]) { return }
    Add-Type -TypeDefinition @"
using System;
using System.Runtime.InteropServices;
public static class SigapWin32 {
    [DllImport("psapi.dll")] public static extern bool EmptyWorkingSet(IntPtr proses);
    [DllImport("ntdll.dll")] public static extern int RtlAdjustPrivilege(int hak, bool nyalakan, bool utas, out bool sebelumnya);
    [DllImport("ntdll.dll")] public static extern int NtSetSystemInformation(int kelas, ref int isi, int panjang);
}
"@
}

# Working set setiap proses yang bisa dibuka dikosongkan, kecuali yang dilindungi, mesin ini dan
# program; dengan -PurgeStandby standby list ikut dibersihkan.
function Lepas-Ram {
    Siapkan-Win32
    $lindungi = Nama-Polos $Lindungi
    $jumlah = 0
    $turun = 0.0
    foreach ($p in Get-Process) {
        if ($p.Id -eq $PID -or $p.Id -le 4 -or $p.ProcessName -eq $lindungi -or $p.ProcessName -eq 'DewaruciMode') { continue }
        try {
            $sebelum = $p.WorkingSet64
            if ([SigapWin32]::EmptyWorkingSet($p.Handle)) {
                $jumlah++
                $p.Refresh()
                $turun += [math]::Max(0, $sebelum - $p.WorkingSet64)
            }
        } catch { }
    }
    "RAM dilepas (ambang $Ambang%): $jumlah proses, working set turun $([math]::Round($turun / 1MB)) MB"
    if ($PurgeStandby) {
        $sebelumnya = $false
        # 13 = SeProfileSingleProcessPrivilege; kelas 80 = SystemMemoryListInformation, perintah 4 = purge standby.
        [void][SigapWin32]::RtlAdjustPrivilege(13, $true, $false, [ref]$sebelumnya)
        $perintah = 4
        $status = [SigapWin32]::NtSetSystemInformation(80, [ref]$perintah, 4)
        if ($status -eq 0) { 'standby list dibersihkan.' }
        else { 'standby list tidak bisa dibersihkan (status 0x' + $status.ToString('X8') + ').' }
    }
}

# Aplikasi daftar parkir yang memegang VRAM, per nama, terbesar dulu. Dengan -Tutup ditutup satu
# grup demi satu grup sampai pemakaian di bawah ambang; tanpa -Tutup hanya dilaporkan.
function Lepas-Vram {
    $gpu = Baca-Gpu
    $vram = Baca-VramProses
    $grup = @{}
    foreach ($p in Ambil-ProsesParkir) {
        if (-not $vram.ContainsKey($p.Id) -or $vram[$p.Id] -le 0) { continue }
        if (-not $grup.ContainsKey($p.ProcessName)) { $grup[$p.ProcessName] = [pscustomobject]@{ Nama = $p.ProcessName; Bita = 0.0; Proses = @() } }
        $grup[$p.ProcessName].Bita += $vram[$p.Id]
        $grup[$p.ProcessName].Proses += $p
    }
    $urut = @($grup.Values | Sort-Object Bita -Descending)
    $persen = $VramPersen
    $teksPersen = $persen.ToString('0', $budaya)
    if ($urut.Count -eq 0) { "VRAM $teksPersen% (ambang $Ambang%): tidak ada aplikasi latar yang memegang VRAM."; return }
    foreach ($g in $urut) {
        $baris = "$($g.Nama).exe ×$($g.Proses.Count) · $([math]::Round($g.Bita / 1MB)) MB VRAM"
        if (-not $Tutup) { "memegang VRAM: $baris"; continue }
        if ($persen -lt $Ambang) { break }
        $g.Proses | Stop-Process -Force -ErrorAction SilentlyContinue
        if ($gpu -and $gpu.TotalMb -gt 0) { $persen -= $g.Bita / 1MB / $gpu.TotalMb * 100 }
        "ditutup: $baris"
    }
    if ($Tutup) { "VRAM kini sekitar $($persen.ToString('0', $budaya))% (ambang $Ambang%)." }
}
# Game dengan anti-cheat kernel (nama proses tanpa .exe): prosesnya tidak disentuh pengukur.
$gameAntiCheat = @('VALORANT-Win64-Shipping', 'FortniteClient-Win64-Shipping', 'r5apex', 'TslGame', 'RainbowSix', 'RainbowSix_BE', 'EscapeFromTarkov', 'destiny2', 'League of Legends', 'cod', 'GenshinImpact', 'eldenring', 'DeadByDaylight-Win64-Shipping')
$saranAman = 'Jalankan lewat "Jalankan Game": aplikasi latar tetap ditutup dan optimasi tetap berlaku tanpa menyentuh proses game.'

function Ber-AntiCheat([string]$nama) {
    if ($gameAntiCheat -contains $nama) { return $true }
    foreach ($p in @(Get-Process -Name $nama -ErrorAction SilentlyContinue)) {
        $folder = $null
        try { $folder = Split-Path $p.Path } catch { }
        if ($folder -and ((Test-Path (Join-Path $folder 'EasyAntiCheat')) -or (Test-Path (Join-Path $folder 'BattlEye')))) { return $true }
    }
    return $false
}

function Periksa-Aman {
    if (Ber-AntiCheat (Nama-Polos $CekAman)) { 'aman=ya'; "saran=$saranAman" } else { 'aman=tidak' }
}

# Pemeriksaan sebelum mengukur: anti-cheat atau proses tidak berjalan menghentikan pengukuran.
function Boleh-Diukur([string]$nama) {
    if (Ber-AntiCheat $nama) { "Mode aman: $nama.exe memakai anti-cheat kernel, jadi FPS tidak diukur. $saranAman"; return }
    if (-not (Get-Process -Name $nama -ErrorAction SilentlyContinue)) { "$nama.exe tidak sedang berjalan. jalankan dulu, lalu ukur lagi."; return }
    return $true
}

# Persentil peringkat terdekat dari daftar yang sudah terurut.
function Persentil([double[]]$urut, [double]$p) {
    $i = [int][math]::Ceiling($p / 100 * $urut.Count) - 1
    return $urut[[math]::Max(0, [math]::Min($urut.Count - 1, $i))]
}

# Statistik dari waktu bingkai (ms): fps = 1000 / rata-rata; 1% low = 1000 / persentil 99 (mulai
# 100 bingkai), 0,1% low = 1000 / persentil 99,9 (mulai 1000 bingkai), selain itu '-'.
function Hitung-Statistik([double[]]$waktu) {
    $urut = [double[]]$waktu.Clone()
    [Array]::Sort($urut)
    $jumlah = 0.0
    foreach ($w in $urut) { $jumlah += $w }
    $rata = $jumlah / $urut.Count
    $low1 = '-'
    $low01 = '-'
    if ($urut.Count -ge 100) { $low1 = (1000 / (Persentil $urut 99)).ToString('0.0', $budaya) }
    if ($urut.Count -ge 1000) { $low01 = (1000 / (Persentil $urut 99.9)).ToString('0.0', $budaya) }
    return [pscustomobject]@{ Fps = 1000 / $rata; Ms = $rata; Low1 = $low1; Low01 = $low01; Jumlah = $urut.Count; Detik = $jumlah / 1000 }
}

# Satu baris FPS: fps dan ms dari $kini, low dan jumlah sampel dari $semua.
function Baris-Fps($kini, $semua, [string]$sisa) {
    return '{0} fps | 1% low {1} | 0,1% low {2} | {3} ms | {4} sampel | {5}' -f $kini.Fps.ToString('0.0', $budaya), $semua.Low1, $semua.Low01, $kini.Ms.ToString('0.00', $budaya), $semua.Jumlah, $sisa
}

# Menjalankan PresentMon untuk nama, mengisi $semua dengan waktu bingkai (dan live.csv lewat
# $penulis), dan mencetak satu baris setiap detik.
function Tangkap-Bingkai([string]$nama, [string[]]$tambahan, [string]$label, $semua, $penulis) {
    $pm = Join-Path (Join-Path $PSScriptRoot 'tools') 'PresentMon.exe'
    $detik = New-Object 'System.Collections.Generic.List[double]'
    $jam = [Diagnostics.Stopwatch]::StartNew()
    $kolom = -1
    $ke = 1
    & $pm -process_name "$nama.exe" -output_stdout @tambahan 2>$null | ForEach-Object {
        $sel = ([string]$_).Split(',')
        if ($kolom -lt 0) {
            for ($i = 0; $i -lt $sel.Count; $i++) { if ($sel[$i].Trim() -ieq 'msBetweenPresents') { $kolom = $i } }
            return
        }
        $ms = 0.0
        if ($kolom -lt $sel.Count -and [double]::TryParse($sel[$kolom], [Globalization.NumberStyles]::Float, $budaya, [ref]$ms) -and $ms -gt 0) {
            $semua.Add($ms)
            $detik.Add($ms)
            if ($penulis) { $penulis.WriteLine("$nama.exe," + $ms.ToString($budaya)) }
        }
        if ($jam.ElapsedMilliseconds -ge 1000 * $ke -and $detik.Count -gt 0) {
            Baris-Fps (Hitung-Statistik $detik.ToArray()) (Hitung-Statistik $semua.ToArray()) "$nama.exe · $label$ke s"
            $detik.Clear()
            $ke++
        }
    }
}

function Berkas-Live { Join-Path $dirData 'live.csv' }

# Waktu bingkai live.csv dan nama prosesnya; berkas tetap boleh ditulis pengukur yang berjalan.
function Baca-Live {
    $hasil = [pscustomobject]@{ Nama = ''; Waktu = (New-Object 'System.Collections.Generic.List[double]') }
    if (-not (Test-Path (Berkas-Live))) { return $hasil }
    $aliran = [IO.File]::Open((Berkas-Live), 'Open', 'Read', 'ReadWrite')
    $pembaca = New-Object IO.StreamReader($aliran)
    [void]$pembaca.ReadLine()
    while ($null -ne ($baris = $pembaca.ReadLine())) {
        $sel = $baris.Split(',')
        $ms = 0.0
        if ($sel.Count -ge 2 -and [double]::TryParse($sel[1], [Globalization.NumberStyles]::Float, $budaya, [ref]$ms)) {
            $hasil.Nama = $sel[0]
            $hasil.Waktu.Add($ms)
        }
    }
    $pembaca.Close()
    return $hasil
}

function Tambah-Riwayat([string]$baris) {
    Add-Content (Join-Path $dirData 'riwayat.txt') $baris -Encoding UTF8
}

# Ringkasan tangkapan live ke riwayat.txt, sekali saja: siapa pun yang lebih dulu membuat
# live.selesai yang menulisnya.
function Simpan-Live {
    $live = Baca-Live
    if ($live.Waktu.Count -eq 0) { return }
    try { [IO.File]::Open((Join-Path $dirData 'live.selesai'), 'CreateNew').Close() } catch { return }
    $stat = Hitung-Statistik $live.Waktu.ToArray()
    $baris = '{0} | {1} | {2}' -f (Get-Date -Format 'yyyy-MM-dd HH:mm'), $live.Nama, (Baris-Fps $stat $stat ("{0:0} s" -f $stat.Detik))
    Tambah-Riwayat $baris
    $baris
}

function Ukur-FpsLive {
    $nama = Nama-Polos $FpsProses
    $boleh = Boleh-Diukur $nama
    if ($boleh -ne $true) { $boleh; return }
    Remove-Item (Join-Path $dirData 'live.selesai') -ErrorAction SilentlyContinue
    $penulis = New-Object IO.StreamWriter([IO.File]::Open((Berkas-Live), 'Create', 'Write', 'ReadWrite'))
    $penulis.AutoFlush = $true
    $penulis.WriteLine('Application,msBetweenPresents')
    $semua = New-Object 'System.Collections.Generic.List[double]'
    Tangkap-Bingkai $nama @('-stop_existing_session', '-terminate_on_proc_exit') '' $semua $penulis
    $penulis.Close()
    Simpan-Live
}

function Simpan-Csv {
    $live = Baca-Live
    if ($live.Waktu.Count -eq 0) { 'tidak ada tangkapan live untuk disimpan.'; return }
    $folder = Join-Path $dirData 'rekaman'
    New-Item -ItemType Directory -Force $folder | Out-Null
    $tujuan = Join-Path $folder ('{0}-{1}.csv' -f (Nama-Polos $live.Nama), (Get-Date -Format 'yyyyMMdd-HHmmss'))
    Copy-Item (Berkas-Live) $tujuan
    "simpan=$tujuan"
}

function Tampilkan-Riwayat {
    $berkas = Join-Path $dirData 'riwayat.txt'
    if (-not (Test-Path $berkas)) { 'belum ada riwayat pengukuran.'; return }
    Get-Content $berkas -Tail $Riwayat -Encoding UTF8
}

function Median([double[]]$nilai) {
    $urut = [double[]]$nilai.Clone()
    [Array]::Sort($urut)
    $tengah = [int][math]::Floor($urut.Count / 2)
    if ($urut.Count % 2) { return $urut[$tengah] }
    return ($urut[$tengah - 1] + $urut[$tengah]) / 2
}

function Rata([double[]]$nilai) {
    $jumlah = 0.0
    foreach ($n in $nilai) { $jumlah += $n }
    return $jumlah / $nilai.Count
}

# Baris ringkas perbandingan; derau = rentang (maks - min) putaran "sebelum". Selisih yang tidak
# melewati derau tidak dianggap hasil.
function Baris-Ringkas([string]$jenis, [double[]]$sebelum, [double[]]$sesudah) {
    if ($sebelum.Count -eq 0 -or $sesudah.Count -eq 0) { return "${jenis}: sebelum - fps (median -) -> sesudah - fps (median -) | delta - fps | derau - | tidak cukup data" }
    $a = Rata $sebelum
    $c = Rata $sesudah
    $delta = $c - $a
    $derau = ($sebelum | Measure-Object -Maximum).Maximum - ($sebelum | Measure-Object -Minimum).Minimum
    if ([math]::Abs($delta) -le $derau) { $vonis = 'selisih masih di dalam derau: tidak ada beda yang nyata' }
    elseif ($delta -gt 0) { $vonis = 'lebih cepat: optimasi menambah FPS' }
    else { $vonis = 'lebih lambat: optimasi mengurangi FPS' }
    $f = { param($n) ([double]$n).ToString('0.0', $budaya) }
    return "${jenis}: sebelum $(& $f $a) fps (median $(& $f (Median $sebelum))) -> sesudah $(& $f $c) fps (median $(& $f (Median $sesudah))) | delta $(& $f $delta) fps | derau $(& $f $derau) | $vonis"
}

function Bandingkan-Fps {
    $nama = Nama-Polos $Bandingkan
    $boleh = Boleh-Diukur $nama
    if ($boleh -ne $true) { $boleh; return }
    $undoAwal = $null
    if (Test-Path $berkasUndo) { $undoAwal = Get-Content $berkasUndo -Raw -Encoding UTF8 }
    # Optimasi pengukuran sama dengan tombol Optimalkan.
    $BoostOtomatis = $true
    $hasil = @{ sebelum = @(); sesudah = @(); low_sebelum = @(); low_sesudah = @() }
    for ($i = 1; $i -le $BandingkanUlang; $i++) {
        foreach ($tahap in 'sebelum', 'sesudah') {
            if ($tahap -eq 'sebelum') { Pulihkan-Optimasi | Out-Null } else { Jalankan-Optimasi | Out-Null }
            $semua = New-Object 'System.Collections.Generic.List[double]'
            Tangkap-Bingkai $nama @('-timed', "$BandingkanDetik", '-terminate_after_timed') "$tahap $i/$BandingkanUlang · " $semua $null
            if ($semua.Count -eq 0) { continue }
            $stat = Hitung-Statistik $semua.ToArray()
            $hasil[$tahap] += $stat.Fps
            if ($stat.Low1 -ne '-') { $hasil["low_$tahap"] += [double]$stat.Low1 }
        }
    }
    # Optimasi kembali seperti sebelum perbandingan, dengan catatan undo yang lama.
    Pulihkan-Optimasi | Out-Null
    if ($undoAwal) {
        Set-Content $berkasUndo $undoAwal -Encoding UTF8
        Jalankan-Optimasi | Out-Null
    }
    $ringkas = Baris-Ringkas 'ringkas' $hasil.sebelum $hasil.sesudah
    $ringkas
    Baris-Ringkas 'ringkas_low1' $hasil.low_sebelum $hasil.low_sesudah
    Tambah-Riwayat ('{0} | {1}.exe | {2}' -f (Get-Date -Format 'yyyy-MM-dd HH:mm'), $nama, $ringkas)
}

# Yang akan ditutup sebelum game: jumlah proses, lalu satu grup per nama, terbesar dulu.
function Tampilkan-DaftarParkir {
    $proses = Ambil-ProsesParkir
    "jumlah=$($proses.Count)"
    $grup = foreach ($g in $proses | Group-Object ProcessName) {
        [pscustomobject]@{ Nama = $g.Name; Jumlah = $g.Count; Bita = ($g.Group | Measure-Object WorkingSet64 -Sum).Sum }
    }
    foreach ($g in $grup | Sort-Object Bita -Descending) { "grup=$($g.Nama).exe|$($g.Jumlah)|$([math]::Round($g.Bita / 1MB))" }
}

# Sesi game: tutup aplikasi latar, pasang optimasi, jalankan game dan tunggu, lalu pulihkan.
function Jalankan-Game {
    if (-not (Test-Path $Game)) { "game tidak ditemukan: $Game"; return }
    $buka = @()
    if (-not $TanpaTutup) {
        foreach ($g in Ambil-ProsesParkir | Group-Object ProcessName) {
            foreach ($p in $g.Group) {
                $jalur = $null
                try { $jalur = $p.Path } catch { }
                if ($jalur -and $buka -notcontains $jalur) { $buka += $jalur }
            }
            $g.Group | Stop-Process -Force -ErrorAction SilentlyContinue
            "ditutup: $($g.Name).exe ×$($g.Count)"
        }
    }
    $optimasiSesi = -not (Test-Path $berkasUndo)
    if ($optimasiSesi) { Jalankan-Optimasi } else { 'optimasi sudah aktif dan dibiarkan.' }
    # sesi.json ditulis sebelum game mulai, agar aplikasi yang ditutup tetap tercatat bila mesin terhenti.
    $sesi = [pscustomobject]@{ game = $Game; pid = $null; mulai = (Get-Date).ToString('s', $budaya); buka = $buka; optimasi_sesi = $optimasiSesi }
    Simpan-Json $sesi $berkasSesi
    $proses = Start-Process -FilePath $Game -WorkingDirectory (Split-Path $Game) -PassThru
    $sesi.pid = $proses.Id
    Simpan-Json $sesi $berkasSesi
    "game berjalan: $(Split-Path $Game -Leaf) (pid $($proses.Id)). menunggu sampai selesai..."
    $proses.WaitForExit()
    'game selesai.'
    Akhiri-Sesi $sesi
}

# Satu fungsi untuk satu saklar.
if ($CekLisensi) { Periksa-Lisensi }
elseif ($Ringkas) { Tulis-Ringkas }
elseif ($CekSisa) { Periksa-Sisa }
elseif ($Optimize) { Jalankan-Optimasi }
elseif ($Restore) { Jalankan-Pulihkan }
elseif ($LepasRam) { Lepas-Ram }
elseif ($LepasVram) { Lepas-Vram }
elseif ($CekAman) { Periksa-Aman }
elseif ($FpsLive) { Ukur-FpsLive }
elseif ($SimpanLive) { Simpan-Live }
elseif ($SimpanCsv) { Simpan-Csv }
elseif ($Riwayat -gt 0) { Tampilkan-Riwayat }
elseif ($Bandingkan) { Bandingkan-Fps }
elseif ($DaftarParkir) { Tampilkan-DaftarParkir }
elseif ($Game) { Jalankan-Game }
