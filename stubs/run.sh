#!/usr/bin/env bash
# Starts Reef Status under Mono with its stand-ins (see stubs/stubs.sh). stubs/settings.dat, which
# points the program at them, is copied into the ReefStatus folder when none is there.
set -u
here=$(cd "$(dirname "$0")" && pwd)
. "$here/stubs.sh"
data=${XDG_CONFIG_HOME:-$HOME/.config}/ReefStatus
mkdir -p "$data"
[ -f "$data/settings.dat" ] || cp "$here/settings.dat" "$data/settings.dat"
MONO_IOMAP=all mono "$here/../src/bin/Debug/net48/ReefStatus.exe"
