#!/usr/bin/env bash
# Starts or stops the stand-ins of stubs/ (servers that can't be had on this machine).
#   stubs/standins.sh start RUNDIR SQLPORT   builds them, starts them in the background, waits until
#                                            each listens; pids and logs go to RUNDIR
#   stubs/standins.sh stop RUNDIR            stops what start started
# The SQL Server stand-in loads the WMS database from db/ at each start, fresh.
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
run=$2
mkdir -p "$run"

wait_listening() {
    local log=$1 pid=$2
    for _ in $(seq 1 600); do
        if grep -q "^listening on" "$log" 2>/dev/null; then
            return 0
        fi
        if ! kill -0 "$pid" 2>/dev/null; then
            echo "stand-in failed to start; its log ($log):" >&2
            cat "$log" >&2
            return 1
        fi
        sleep 0.2
    done
    echo "stand-in did not start in time: $log" >&2
    return 1
}

start_one() {
    local name=$1
    shift
    dotnet build "$top/stubs/$name" -c Release -v q -nologo >"$run/$name.build.log" 2>&1 || { cat "$run/$name.build.log" >&2; return 1; }
    dotnet "$top/stubs/$name/bin/Release/net10.0/SqlServerStandIn.dll" "$@" >"$run/$name.log" 2>&1 &
    echo $! >"$run/$name.pid"
    wait_listening "$run/$name.log" "$(cat "$run/$name.pid")"
}

case "$1" in
    start)
        start_one SqlServer --port "$3" --data "$run/sqldata" --db "WMS=$top/db"
        ;;
    stop)
        for pidfile in "$run"/*.pid; do
            [ -f "$pidfile" ] || continue
            kill "$(cat "$pidfile")" 2>/dev/null || true
            rm -f "$pidfile"
        done
        ;;
esac
