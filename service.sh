#!/usr/bin/env bash
# Starts or stops the WMS job service (EvveNex.WinService) under Mono's mono-service, with the
# stand-ins of stubs/ it talks to (ports as in 001_EvveNex/App.config).
#   ./service.sh start   builds the solution, starts the stand-ins, then the service, in the background
#   ./service.sh stop    stops them
set -euo pipefail
cd "$(dirname "$0")"
run=$PWD/.run/service
bin=$PWD/001_EvveNex/bin/Debug/net48
mkdir -p "$run"
case "${1:-}" in
    start)
        "$0" stop >/dev/null
        # the builds wait for a test run (test.sh) to finish
        flock -o /tmp/evvenex-test.lock sh -c 'dotnet build EvveNex.sln -v q -nologo && stubs/standins.sh start "$0" 1433 18081 18082 18083 2525' "$run"
        # the trailing slash matters: the service builds its log path from its base directory
        mono-service -l:"$run/service.lock" -d:"$bin/" -m:EvveNex "$bin/EvveNex.WinService.exe"
        echo "service started; log in $bin/Log"
        ;;
    stop)
        if [ -f "$run/service.lock" ]; then
            pid=$(cat "$run/service.lock")
            kill "$pid" || true
            # mono-service refuses to start while the old one still holds its lock file
            for _ in $(seq 1 100); do
                kill -0 "$pid" 2>/dev/null || break
                sleep 0.1
            done
            rm -f "$run/service.lock"
        fi
        stubs/standins.sh stop "$run"
        echo "service stopped"
        ;;
    *)
        echo "usage: $0 start|stop" >&2
        exit 2
        ;;
esac
