/* Stand-in for the Windows system libraries kernel32.dll, user32.dll, psapi.dll and ntdll.dll.
   build.sh compiles this file once and saves it under each of those names. GetSystemTimes and
   GlobalMemoryStatusEx read Linux's /proc for real; the window-manager, working-set and
   memory-list calls have nothing to command here and answer success. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef struct { uint32_t rendah, tinggi; } filetime;

typedef struct {
    uint32_t panjang, beban;
    uint64_t total_fisik, bebas_fisik, total_pager, bebas_pager, total_alamat, bebas_alamat, tambahan;
} memori;

static void isi_filetime(filetime *f, uint64_t nilai) {
    f->rendah = (uint32_t)nilai;
    f->tinggi = (uint32_t)(nilai >> 32);
}

/* Windows counts in 100-ns units and its kernel time includes idle time. */
int GetSystemTimes(filetime *idle, filetime *kern, filetime *user) {
    unsigned long long u = 0, n = 0, s = 0, i = 0, w = 0, q = 0, sq = 0;
    FILE *f = fopen("/proc/stat", "r");
    if (!f) return 0;
    int ok = fscanf(f, "cpu %llu %llu %llu %llu %llu %llu %llu", &u, &n, &s, &i, &w, &q, &sq) == 7;
    fclose(f);
    if (!ok) return 0;
    uint64_t satuan = 100000; /* one clock tick (1/100 s) in 100-ns units */
    uint64_t diam = (i + w) * satuan;
    if (idle) isi_filetime(idle, diam);
    if (kern) isi_filetime(kern, (s + q + sq) * satuan + diam);
    if (user) isi_filetime(user, (u + n) * satuan);
    return 1;
}

int GlobalMemoryStatusEx(memori *m) {
    char nama[64];
    unsigned long long nilai, total = 0, tersedia = 0, swap_total = 0, swap_bebas = 0;
    FILE *f = fopen("/proc/meminfo", "r");
    if (!f || !m) { if (f) fclose(f); return 0; }
    while (fscanf(f, "%63s %llu kB\n", nama, &nilai) == 2) {
        if (!strcmp(nama, "MemTotal:")) total = nilai * 1024;
        else if (!strcmp(nama, "MemAvailable:")) tersedia = nilai * 1024;
        else if (!strcmp(nama, "SwapTotal:")) swap_total = nilai * 1024;
        else if (!strcmp(nama, "SwapFree:")) swap_bebas = nilai * 1024;
    }
    fclose(f);
    if (total == 0) return 0;
    m->total_fisik = total;
    m->bebas_fisik = tersedia;
    m->beban = (uint32_t)((total - tersedia) * 100 / total);
    m->total_pager = total + swap_total;
    m->bebas_pager = tersedia + swap_bebas;
    m->total_alamat = 0x7FFFFFFE0000ULL;
    m->bebas_alamat = 0x7FFFFFFE0000ULL;
    m->tambahan = 0;
    return 1;
}

int ReleaseCapture(void) { return 1; }
intptr_t SendMessage(intptr_t h, int pesan, intptr_t wp, intptr_t lp) { return 0; }
int SetProcessDPIAware(void) { return 1; }
int ShowWindow(intptr_t h, int perintah) { return 1; }
int SetForegroundWindow(intptr_t h) { return 1; }

/* psapi.dll and ntdll.dll: no memory manager to command here. */
int EmptyWorkingSet(intptr_t proses) { return 1; }
int RtlAdjustPrivilege(int hak, int nyalakan, int utas, int *sebelumnya) { if (sebelumnya) *sebelumnya = 0; return 0; }
int NtSetSystemInformation(int kelas, void *isi, int panjang) { return 0; }
