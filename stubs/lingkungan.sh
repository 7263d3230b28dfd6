# Environment of the stand-ins, sourced by stubs/start and by build.sh's test step (akar = the repo).
keluaran="$akar/src/bin/Release/net48"
export PATH="$akar/stubs:$PATH"
export LD_LIBRARY_PATH="$keluaran${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
# Mono sends kernel32.dll to its own process, so the stand-in library is preloaded into it.
export LD_PRELOAD="$keluaran/kernel32.dll"
export PSModulePath="$akar/stubs/modules${PSModulePath:+:$PSModulePath}"
# HKCU\Software\Microsoft\Windows\CurrentVersion\Run exists on Windows; Mono keeps it in files.
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"
