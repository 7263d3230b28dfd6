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

$ErrorActionPreference = 'Stop'
# Folder data: tempat skrip ini ditulis oleh Jendela.
$dirData = $PSScriptRoot

function Periksa-Lisensi { }
function Tulis-Ringkas { }
function Periksa-Sisa { }
function Jalankan-Optimasi { }
function Jalankan-Pulihkan { }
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
