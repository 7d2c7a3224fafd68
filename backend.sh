#!/usr/bin/env bash
# Starts or stops the back end: PostgreSQL with the schema (002_WebCore/schema.sql), the SQL Server
# stand-in (stubs/SqlServer, port 14330) and the service (http://localhost:8733/CallScript/Service).
# Usage: ./backend.sh start [--fresh] | stop     (build first: ./build.sh)
# DB names the database (default callscript); --fresh loads it anew from the schema.
set -euo pipefail
cd "$(dirname "$0")"
DB=${DB:-callscript}
RUN=.run
mkdir -p "$RUN"

stop() {
    for name in service sqlserver; do
        [ -f "$RUN/$name.pid" ] && kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true
        rm -f "$RUN/$name.pid"
    done
}

wait_port() { # $1 port, $2 log
    for _ in $(seq 1 60); do
        (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.5
    done
    echo "nothing listens on port $1; see $2" >&2; cat "$2" >&2; return 1
}

start() {
    stop
    service postgresql start >/dev/null
    pg() { su postgres -c "$1" ; }
    [ "$(pg "psql -tAc \"select 1 from pg_roles where rolname = 'callscript'\"")" = 1 ] ||
        pg "psql -qc \"create role callscript login password 'callscript'\""
    if [ "${1:-}" = --fresh ] || [ "$(pg "psql -tAc \"select 1 from pg_database where datname = '$DB'\"")" != 1 ]; then
        pg "dropdb --if-exists $DB && createdb -O callscript $DB"
        PGPASSWORD=callscript psql -h 127.0.0.1 -U callscript -d "$DB" -v ON_ERROR_STOP=1 -q -f 002_WebCore/schema.sql
    fi
    dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 14330 \
        "Host=127.0.0.1;Username=callscript;Password=callscript;Database=$DB" > "$RUN/sqlserver.log" 2>&1 &
    echo $! > "$RUN/sqlserver.pid"
    wait_port 14330 "$RUN/sqlserver.log"
    mono 002_WebCore/Service/bin/Debug/net48/WebCore.Service.exe > "$RUN/service.log" 2>&1 &
    echo $! > "$RUN/service.pid"
    wait_port 8733 "$RUN/service.log"
    echo "back end started on database $DB"
}

case "${1:-}" in
    start) start "${2:-}" ;;
    stop) stop ;;
    *) echo "usage: $0 start [--fresh] | stop" >&2; exit 2 ;;
esac
