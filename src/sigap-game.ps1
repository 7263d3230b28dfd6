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
        $undo = [pscustomobject]@{ dibuat = (Get-Date).ToString('o'); rencana = $rencana; prioritas = @() }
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
function Lepas-Ram { }
function Lepas-Vram { }
function Periksa-Aman { }
function Ukur-FpsLive { }
function Simpan-Live { }
function Simpan-Csv { }
function Tampilkan-Riwayat { }
function Bandingkan-Fps { }
function Tampilkan-DaftarParkir { }
function Jalankan-Game { }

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
