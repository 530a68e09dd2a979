#!/usr/bin/env bash
# Starts or stops the WMS job service (EvveNex.WinService) under Mono's mono-service.
#   ./service.sh start   builds the solution and starts the service in the background
#   ./service.sh stop    stops it
set -euo pipefail
cd "$(dirname "$0")"
run=$PWD/.run
bin=$PWD/001_EvveNex/bin/Debug/net48
mkdir -p "$run"
case "${1:-}" in
    start)
        dotnet build EvveNex.sln -v q -nologo
        # the trailing slash matters: the service builds its log path from its base directory
        mono-service -l:"$run/service.lock" -d:"$bin/" -m:EvveNex "$bin/EvveNex.WinService.exe"
        echo "service started; log in $bin/Log"
        ;;
    stop)
        if [ -f "$run/service.lock" ]; then
            kill "$(cat "$run/service.lock")" || true
            rm -f "$run/service.lock"
        fi
        echo "service stopped"
        ;;
    *)
        echo "usage: $0 start|stop" >&2
        exit 2
        ;;
esac
