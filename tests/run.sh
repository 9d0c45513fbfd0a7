#!/usr/bin/env bash
# Instaluje brakujące pakiety, uruchamia zastępnik SQL Servera (świeża baza) i serwer FTP, buduje i uruchamia wszystkie testy.
set -eu
cd "$(dirname "$0")/.."
brak=""
for p in mono-devel xvfb xauth postgresql python3-pyftpdlib; do dpkg -s "$p" >/dev/null 2>&1 || brak="$brak $p"; done
if [ -n "$brak" ]; then apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $brak >/dev/null; fi

bash stubs/SqlServer/start.sh --fresh

ftpdir=$(mktemp -d); /usr/bin/python3 tests/ftp_server.py "$ftpdir" >/tmp/przeceny-ftp.log 2>&1 & ftppid=$!
trap 'kill $ftppid 2>/dev/null || true' EXIT

dotnet build tests/Przeceny.Tests/Przeceny.Tests.csproj -nologo -v q -clp:ErrorsOnly
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
# rejestr Mono (HKCU w $HOME/.mono/registry, HKLM w MONO_REGISTRY_PATH) za każdym razem świeży
export HOME=$(mktemp -d) MONO_REGISTRY_PATH=$(mktemp -d) FTP_KATALOG=$ftpdir
wynik=$(mktemp)
xvfb-run -a mono "$runner" \
  tests/Przeceny.Tests/bin/Debug/net48/Przeceny.Tests.dll -parallel none -noshadow -noappdomain -xml "$wynik" || true
zal=$(grep -o 'passed="[0-9]*"' "$wynik" | head -1 | tr -dc 0-9); nie=$(grep -o 'failed="[0-9]*"' "$wynik" | head -1 | tr -dc 0-9)
echo "${zal:-0} passed, ${nie:-1} failed"
[ "${nie:-1}" = 0 ] && [ "${zal:-0}" -gt 0 ]
