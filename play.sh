#!/usr/bin/env bash
# Starts the server stand-in on a free port and the player pointed at it; stops the server when
# the player ends. Usage: ./play.sh [FIRST-SCENE] [-- SERVER-OPTIONS]  (scene 0, 1 or Entry)
set -euo pipefail
cd "$(dirname "$0")"
scene="${1:-0}"
shift || true
[ "${1:-}" = "--" ] && shift
dotnet build -v q -nologo stubs/server/Server.csproj >/dev/null
dotnet build -v q -nologo player/Player.csproj >/dev/null
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1",0)); print(s.getsockname()[1])')
dotnet stubs/server/bin/Debug/net10.0/Server.dll "$port" "$@" &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
sleep 1
UNITY_WEB_HOST="127.0.0.1:$port" dotnet player/bin/Debug/net10.0/Player.dll "$scene"
