#!/usr/bin/env bash
# Starts the app with what it needs from stubs/: the stand-in server in the background on a free
# loopback port, and the example that plays the device (stubs/AndroidHost) in the foreground, reading
# commands on stdin; the server stops when the host ends. Builds both first.
# Usage: stubs/AndroidHost/start.sh [--files FOLDER] [--open URI]
# FOLDER (default ~/.satori-reader-host) keeps the app's files and the server's state between runs;
# URI, a deep link, starts the app as a link tapped while it is not running does.
set -eu
root=$(cd "$(dirname "$0")/../.." && pwd)
files=$HOME/.satori-reader-host
open=()
while (( $# >= 2 )); do
  case $1 in --files) files=$2 ;; --open) open=(--open "$2") ;; esac
  shift 2
done
mkdir -p "$files"
files=$(cd "$files" && pwd)

for project in stubs/Server/Server.csproj stubs/AndroidHost/AndroidHost.csproj; do
  log=$(dotnet build "$root/$project" -nologo -v q 2>&1) || { echo "$log" >&2; exit 1; }
done

port=5080
while (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; do port=$((port + 1)); done
url=http://127.0.0.1:$port
dotnet "$root/stubs/Server/bin/Debug/net10.0/QuaviLio.SatoriReader.StandInServer.dll" --urls "$url" \
  --StateFile "$files/server-state.json" --Logging:LogLevel:Default=Warning \
  --Logging:LogLevel:Microsoft.AspNetCore.Server.Kestrel=Error > >(sed -u 's/^/server: /') 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; do
  kill -0 $server 2>/dev/null || { echo "the server did not start" >&2; exit 1; }
  sleep 0.2
done

SATORI_SERVER_URL_PREFIX=$url WANIKANI_API_URL_PREFIX=$url/wanikani/v2 KANSHUDO_API_URL_PREFIX=$url/kanshudo/api \
  NATIVSHARK_API_URL_PREFIX=$url/nativshark/api \
  dotnet "$root/stubs/AndroidHost/bin/Debug/net10.0/QuaviLio.SatoriReader.AndroidHost.dll" --files "$files" "${open[@]}"
