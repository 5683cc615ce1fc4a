#!/usr/bin/env bash
# The test command: builds everything, starts the stand-ins (stubs/stubs.sh) and a display, and runs
# the xunit tests under Mono against a fresh ReefStatus folder. Ends with 'N passed, N failed'.
set -u
top=$(cd "$(dirname "$0")/.." && pwd)
cd "$top"
dotnet build ReefStatus.slnx -nologo -v q -clp:ErrorsOnly || exit 1
runner=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
# A fresh home: the ReefStatus folder (~/.config/ReefStatus) and Mono's registry (~/.mono)
export HOME=$(mktemp -d)
export XDG_CONFIG_HOME=$HOME/.config
export STUB_LOGS=$HOME/stubs
export MONO_REGISTRY_PATH=$HOME/.mono/registry
. stubs/stubs.sh
if [ -z "${DISPLAY:-}" ]; then
    Xvfb :97 -screen 0 1280x1024x24 -nolisten tcp > /dev/null 2>&1 &
    stub_pids+=($!)
    export DISPLAY=:97
    sleep 1
fi
MONO_IOMAP=all timeout 1200 mono "$runner" tests/bin/Debug/net48/ReefStatus.Tests.dll -parallel none -noshadow ${XUNIT_ARGS:-} | tee "$STUB_LOGS/tests.log"
status=${PIPESTATUS[0]}
total=$(grep -oE 'Total: [0-9]+' "$STUB_LOGS/tests.log" | tail -1 | grep -oE '[0-9]+')
failed=$(grep -oE 'Failed: [0-9]+' "$STUB_LOGS/tests.log" | tail -1 | grep -oE '[0-9]+')
errors=$(grep -oE 'Errors: [0-9]+' "$STUB_LOGS/tests.log" | tail -1 | grep -oE '[0-9]+')
skipped=$(grep -oE 'Skipped: [0-9]+' "$STUB_LOGS/tests.log" | tail -1 | grep -oE '[0-9]+')
failed=$(( ${failed:-0} + ${errors:-0} ))
echo "$(( ${total:-0} - failed - ${skipped:-0} )) passed, $failed failed"
[ "$status" -eq 0 ] && [ "${total:-0}" -gt 0 ]
