#!/usr/bin/env bash
# Builds DewaruciMode and the stand-ins of stubs/; `./build.sh test` also runs the tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
akar=$(pwd)

perlu=()
command -v mono >/dev/null || perlu+=(mono-complete)
command -v xvfb-run >/dev/null || perlu+=(xvfb)
command -v gcc >/dev/null || perlu+=(gcc)
command -v pgrep >/dev/null || perlu+=(procps)
if [ ${#perlu[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${perlu[@]}"
fi
[ -x .tools/pwsh ] || dotnet tool install --tool-path .tools PowerShell --version 7.6.10

dotnet build src/DewaruciMode.csproj -c Release -nologo -v q
keluaran=src/bin/Release/net48
gcc -shared -fPIC -O2 -Wall -o "$keluaran/kernel32.dll" stubs/win32.c
for nama in user32 psapi ntdll; do cp "$keluaran/kernel32.dll" "$keluaran/$nama.dll"; done

if [ "${1:-}" = test ]; then
    dotnet build tests/DewaruciMode.Tests.csproj -c Release -nologo -v q
    # The tests' data folder, Run key and power plan live in a HOME of their own.
    HOME=$(mktemp -d)
    export HOME
    . stubs/lingkungan.sh
    xvfb-run -a -s "-screen 0 1280x800x24" dotnet test tests/DewaruciMode.Tests.csproj -c Release -nologo --no-build
fi
