#!/usr/bin/env bash
# Builds the solution and runs the net48 tests under Mono (installed when missing) against the
# stand-in database that stubs/postgres/start.sh installs and starts.
set -u
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null 2>&1; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete >/dev/null || exit 1
fi
bash stubs/postgres/start.sh || exit 1
log=$(mktemp)
MONO_IOMAP=all dotnet test OffLineStation.sln 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
passed=$(grep -Eo 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -Eo 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
echo "$passed passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$passed" -gt 0 ]
