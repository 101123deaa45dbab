#!/usr/bin/env bash
# Starts the game: builds, starts the game's server stand-in on 127.0.0.1, points the player's PlayerPrefs
# `masterconfig_retry_url` at it, runs the player on standard input (or on the command file given), then stops
# the server. Settings: PHONICS_SERVER_PORT (default 8080), PHONICS_DATA_PATH (persistentDataPath).
set -euo pipefail
cd "$(dirname "$0")"
port=${PHONICS_SERVER_PORT:-8080}
data=${PHONICS_DATA_PATH:-$PWD/.playerdata}
dotnet build Phonics.slnx -v q -nologo >/dev/null
mkdir -p "$data"
python3 - "$data/PlayerPrefs.json" "http://127.0.0.1:$port/masterconfig/" <<'PY'
import json, os, sys
prefs = json.load(open(sys.argv[1])) if os.path.exists(sys.argv[1]) else {}
prefs["masterconfig_retry_url"] = sys.argv[2]
json.dump(prefs, open(sys.argv[1], "w"), indent=2)
PY
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$port" > "$data/server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do grep -q "Server  listening on" "$data/server.log" && break; sleep 0.1; done
dotnet stubs/Player/bin/Debug/net10.0/Player.dll --data "$data" "$@"
