#!/usr/bin/env bash
# Starts PeltaLin as a user runs it: the application service stand-in on 127.0.0.1, then the
# starter, which runs the workspace (optionally opening the project file given).
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
OUT=PeltaLinStarter/bin/Debug/net48
dotnet build PeltaLin.sln -nologo -v:q
if [ -f stubs/appservice/bin/Debug/net48/appservice.exe ]; then
  mono stubs/appservice/bin/Debug/net48/appservice.exe 8731 "${PELTALIN_UPDATES:-stubs/appservice/updates}" &
  SERVICE=$!
  trap 'kill $SERVICE 2>/dev/null' EXIT
fi
# The starter runs a shadow copy of the workspace, so the native library is found through the path.
export LD_LIBRARY_PATH="$PWD/$OUT${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
mono "$OUT/PeltaLinStarter.exe" "$@"
