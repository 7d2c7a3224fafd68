#!/usr/bin/env bash
# Builds everything, starts the back end on a fresh test database, runs all the tests and stops
# the back end again.
set -euo pipefail
cd "$(dirname "$0")"
./build.sh
DB=callscript_test ./backend.sh start --fresh
trap './backend.sh stop' EXIT
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
set +e
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/CallScript.Tests/bin/Debug/net48/CallScript.Tests.dll | tee .run/tests.log
status=${PIPESTATUS[0]}
awk '/Total:/ { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $5 + $7 " failed, " $9 " skipped" }' .run/tests.log
exit "$status"
