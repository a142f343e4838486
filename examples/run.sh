#!/usr/bin/env bash
# Starts the game: the game server stand-in on 127.0.0.1:$GAME_SERVER_PORT (default 8765) in the
# background, unless one already answers there (it keeps its accounts in memory, so it is left
# running for the next start), then the player against it. On a first start (no preferences saved
# in the data folder) the player taps through it (language, terms, new game, the tutorial song's
# start) and types NICKNAME; a later start logs in by itself. The log (the game's, and the server's
# marked "server:") goes to standard output. The player stops a second after the Lobby opens (or after
# the steps given here: see examples/Player/Program.cs), or after two minutes.
#   examples/run.sh [NICKNAME] [player options: --frames N, --until TEXT, steps --tap, --type, --touch, --key, --pause, --show]
set -euo pipefail
cd "$(dirname "$0")/.."
nickname=Mira
if [ $# -gt 0 ] && [ "${1#--}" = "$1" ]; then nickname=$1; shift; fi
port=${GAME_SERVER_PORT:-8765}
export GAME_SERVER_URL=http://127.0.0.1:$port

dotnet build stubs/GameServer/GameServer.csproj -nologo -v q >/dev/null
dotnet build examples/Player/Player.csproj -nologo -v q >/dev/null
log=${TMPDIR:-/tmp}/game-server-$port.log
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
	nohup dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port "$port" >"$log" 2>&1 &
	echo "game server stand-in started on $GAME_SERVER_URL (pid $!, log $log; stop it with: kill $!)"
	for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
fi
# The server's log (requests and replies) joins the game's, marked "server:".
tail --pid=$$ -n 0 -F "$log" 2>/dev/null | sed -u 's/^/server: /' &

# A first start (no preferences saved in the data folder yet) gets the taps and typing of a first start.
P=GamePanels/Popups
first=()
if [ ! -e "${UNITY_STANDIN_DATA:-${TMPDIR:-/tmp}/unity-standin}/persistent/PlayerPrefs.txt" ]; then
	first=(--tap "$P/Popup_Select_Language(Clone)/EnglishBase" --tap "$P/Popup_Select_Language(Clone)/BtnOkBase"
		--tap Title/PolicyBase/BtnCheck --tap Title/PolicyBase/AgreeCommonBtn
		--tap Title/PolicyBase/BtnCheck --tap Title/PolicyBase/AgreeCommonBtn
		--tap Title/SelectBase/BtnNewGame --tap "$P/Popup_Welcome_1Btn(Clone)/BtnOkBase"
		--type "$P/Popup_Input_1Btn(Clone)/input/field=$nickname" --tap "$P/Popup_Input_1Btn(Clone)/BtnOkBase"
		--tap "$P/Popup_Notice_2Btn_3Msg(Clone)/BtnOkBase" --tap Ingame/BtnTutorialNext)
fi
dotnet examples/Player/bin/Debug/net10.0/Player.dll --until "SceneControl: Lobby opened" "${first[@]}" "$@"
