#!/usr/bin/env bash
# Builds the stand-in programs (see Recorder.cs) with Mono's mcs:
#   build.sh <dir> [name.exe ...]   writes each named exe into <dir> (default: explorer.exe Mow_Player.exe)
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
out="$1"; shift
names=("$@"); [ ${#names[@]} -gt 0 ] || names=(explorer.exe Mow_Player.exe)
mkdir -p "$out"
mcs -nologo -out:"$out/${names[0]}" "$here/Recorder.cs"
for n in "${names[@]:1}"; do cp "$out/${names[0]}" "$out/$n"; done
