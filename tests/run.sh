#!/usr/bin/env bash
# Builds the solution and runs the net48 tests under Mono; installs Mono and PostgreSQL when missing.
set -u
cd "$(dirname "$0")/.."
missing=""
command -v mono >/dev/null 2>&1 || missing="$missing mono-complete"
command -v pg_ctlcluster >/dev/null 2>&1 || missing="$missing postgresql"
if [ -n "$missing" ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null || exit 1
fi
[ -f stubs/postgres/start.sh ] && { bash stubs/postgres/start.sh || exit 1; }
log=$(mktemp)
MONO_IOMAP=all dotnet test OffLineStation.sln 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
passed=$(grep -Eo 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -Eo 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
echo "$passed passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$passed" -gt 0 ]
