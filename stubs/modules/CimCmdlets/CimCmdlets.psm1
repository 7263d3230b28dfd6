# Stand-in for Windows' CIM (Get-CimInstance), serving only the classes the engine asks for.
# Win32_Processor and Win32_ComputerSystem come from /proc; the video adapter and the GPU memory
# counters come from a GPU description file (stubs/gpu.ini, or the file that DEWARUCI_GPU names).

function Baca-DeskripsiGpu {
    $berkas = $env:DEWARUCI_GPU
    if (-not $berkas) { $berkas = Join-Path (Split-Path (Split-Path $PSScriptRoot)) 'gpu.ini' }
    $gpu = @{ nama = ''; vram_mb = 0; dasar_mb = 0; proses = @{} }
    foreach ($baris in Get-Content $berkas) {
        if ($baris -match '^\s*proses\s*=\s*(.+?)\s*:\s*([0-9.]+)\s*$') { $gpu.proses[$Matches[1]] = [double]$Matches[2] }
        elseif ($baris -match '^\s*(\w+)\s*=\s*(.*?)\s*$') { $gpu[$Matches[1]] = $Matches[2] }
    }
    return $gpu
}

# One counter instance a running process whose name the file lists, with the MB it gives.
function Baca-ProsesGpu($gpu) {
    foreach ($nama in $gpu.proses.Keys) {
        foreach ($p in @(Get-Process -Name $nama -ErrorAction SilentlyContinue)) {
            [pscustomobject]@{ Name = "pid_$($p.Id)_luid_0x00000000_0x0000C5F3_phys_0"; DedicatedUsage = [long]($gpu.proses[$nama] * 1MB) }
        }
    }
}

function Get-CimInstance {
    param([Parameter(Position = 0)][string]$ClassName, [string]$Namespace, [string]$Filter)
    switch ($ClassName) {
        'Win32_Processor' {
            $info = Get-Content /proc/cpuinfo
            $nama = ($info | Where-Object { $_ -match '^model name' } | Select-Object -First 1) -replace '^[^:]*:\s*', ''
            $mhz = ($info | Where-Object { $_ -match '^cpu MHz' } | Select-Object -First 1) -replace '^[^:]*:\s*', ''
            [pscustomobject]@{ Name = $nama; CurrentClockSpeed = $(if ($mhz) { [int][double]$mhz } else { 0 }); NumberOfLogicalProcessors = [Environment]::ProcessorCount }
        }
        'Win32_ComputerSystem' {
            $kb = (Get-Content /proc/meminfo | Where-Object { $_ -match '^MemTotal:' }) -replace '\D', ''
            [pscustomobject]@{ Name = [Environment]::MachineName; TotalPhysicalMemory = [long]$kb * 1024 }
        }
        'Win32_VideoController' {
            $gpu = Baca-DeskripsiGpu
            [pscustomobject]@{ Name = $gpu.nama; AdapterRAM = [long]([double]$gpu.vram_mb * 1MB) }
        }
        'Win32_PerfFormattedData_GPUPerformanceCounters_GPUProcessMemory' { Baca-ProsesGpu (Baca-DeskripsiGpu) }
        'Win32_PerfFormattedData_GPUPerformanceCounters_GPUAdapterMemory' {
            $gpu = Baca-DeskripsiGpu
            $jumlah = [double]$gpu.dasar_mb * 1MB
            foreach ($p in @(Baca-ProsesGpu $gpu)) { $jumlah += $p.DedicatedUsage }
            [pscustomobject]@{ Name = 'luid_0x00000000_0x0000C5F3_phys_0'; DedicatedUsage = [long]$jumlah }
        }
        default { Write-Error "Get-CimInstance stand-in: class $ClassName is not served" }
    }
}

Export-ModuleMember -Function Get-CimInstance
