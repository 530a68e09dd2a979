#!/usr/bin/env bash
# Builds everything and runs all tests, against stand-ins of its own (ports as in
# tests/EvveNex.Tests/App.config), which it starts first and stops at the end.
# Arguments go on to dotnet test (e.g. --filter FullyQualifiedName~JobRepository).
set -euo pipefail
cd "$(dirname "$0")"
run=$PWD/.run/test
mkdir -p "$run"
# one run at a time on this machine: the stand-ins' ports are fixed
exec 9>/tmp/evvenex-test.lock
flock 9
stubs/standins.sh stop "$run"
trap 'stubs/standins.sh stop "$run"' EXIT
stubs/standins.sh start "$run" 14330 14381 14382 14383 14325
dotnet test EvveNex.sln "$@"
