#!/usr/bin/env bash
# Starts or stops the stand-ins of stubs/ (servers that can't be had on this machine).
#   stubs/standins.sh start RUNDIR SQL ERP NCS WCS SMTP   builds them and starts them in the
#                          background on those ports of 127.0.0.1, waiting until each listens;
#                          pids, logs and the stand-ins' own files go to RUNDIR
#   stubs/standins.sh stop RUNDIR                          stops what start started
# The SQL Server stand-in loads the WMS database from db/ and the ERP's from stubs/Erp/db at each
# start, fresh.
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

# start_one FOLDER ASSEMBLY ARGS...: builds stubs/FOLDER and runs it from RUNDIR
start_one() {
    local name=$1 assembly=$2
    shift 2
    [ -f "$top/stubs/$name/$assembly.csproj" ] || return 0
    dotnet build "$top/stubs/$name" -c Release -v q -nologo >"$run/$name.build.log" 2>&1 || { cat "$run/$name.build.log" >&2; return 1; }
    # 9>&-: a stand-in does not hold test.sh's lock
    (cd "$run" && exec dotnet "$top/stubs/$name/bin/Release/net10.0/$assembly.dll" "$@") >"$run/$name.log" 2>&1 9>&- &
    echo $! >"$run/$name.pid"
    wait_listening "$run/$name.log" "$(cat "$run/$name.pid")"
}

case "$1" in
    start)
        # the stand-ins' own files start empty, as the database does
        rm -rf "$run/mail" "$run"/*.jsonl "$run/ncs-stock.json"
        start_one SqlServer SqlServerStandIn --port "$3" --data "$run/sqldata" --db "WMS=$top/db" --db "UFDATA=$top/stubs/Erp/db"
        start_one Erp ErpStandIn --port "$4" --connection "Data Source=127.0.0.1,$3;Initial Catalog=UFDATA;User ID=sa;Password=sa;Encrypt=false"
        start_one Ncs NcsStandIn --port "$5" --store "$run/ncs-store.jsonl" --stock "$run/ncs-stock.json"
        start_one Wcs WcsStandIn --port "$6" --store "$run/wcs-commands.jsonl"
        start_one Smtp SmtpStandIn --port "$7" --dir "$run/mail"
        ;;
    stop)
        for pidfile in "$run"/*.pid; do
            [ -f "$pidfile" ] || continue
            pid=$(cat "$pidfile")
            kill "$pid" 2>/dev/null || true
            # wait until it is gone, so that its port is free again
            for _ in $(seq 1 100); do
                kill -0 "$pid" 2>/dev/null || break
                sleep 0.1
            done
            rm -f "$pidfile"
        done
        ;;
esac
