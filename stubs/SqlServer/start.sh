#!/bin/bash
# Uruchamia zastępczy SQL Server: klaster PostgreSQL, login subiekt (hasło Subiekt123!), przykładową bazę
# Subiekta GT "subiekt" z sys.sql i subiekt.sql (gdy jej brak; z --fresh zawsze od nowa) i serwer TDS w tle
# na porcie $SQLSERVER_PORT (domyślnie 1433). Log serwera: /tmp/sqlserver-stub.log, pid: /tmp/sqlserver-stub.pid.
set -e
cd "$(dirname "$0")"
PORT=${SQLSERVER_PORT:-1433}
LOG=/tmp/sqlserver-stub.log
if [ "$(id -u)" = 0 ]; then SUDO=; PG="runuser -u postgres --"; else SUDO=sudo; PG="sudo -u postgres"; fi
psql_pg() { $PG psql -X -q -A -t -v ON_ERROR_STOP=1 "$@"; }
odpowiada() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

VER=$(ls /etc/postgresql | sort -V | tail -1)
$SUDO pg_ctlcluster "$VER" main status >/dev/null || $SUDO pg_ctlcluster "$VER" main start

# logowanie hasłem przez TCP (Debian: scram-sha-256 dla host); reguła dla subiekt na początku pg_hba.conf
HBA=$(psql_pg -c 'show hba_file')
if ! $SUDO grep -q '^host all subiekt ' "$HBA"; then
  $SUDO sed -i '1i host all subiekt 127.0.0.1/32 scram-sha-256\nhost all subiekt ::1/128 scram-sha-256' "$HBA"
  psql_pg -c 'select pg_reload_conf()' >/dev/null
fi

[ "$(psql_pg -c "select 1 from pg_roles where rolname = 'subiekt'")" = 1 ] ||
  psql_pg -c "CREATE ROLE subiekt LOGIN PASSWORD 'Subiekt123!'"
jest_baza() { [ "$(psql_pg -c "select 1 from pg_database where datname = 'subiekt'")" = 1 ]; }
[ "$1" = --fresh ] && jest_baza && $PG dropdb --force subiekt
if ! jest_baza; then
  $PG createdb -O subiekt -E UTF8 -T template0 subiekt
  { echo 'SET ROLE subiekt; SET client_min_messages = warning;'; cat sys.sql subiekt.sql; } | psql_pg -d subiekt >/dev/null ||
    { $PG dropdb subiekt; echo "Błąd przy zakładaniu bazy subiekt" >&2; exit 1; }
fi

# nowa baza ma nowe OID typów (citext): serwer uruchomiony przy starej bazie trzyma je w pamięci Npgsql, więc startuje od nowa
if [ "$1" = --fresh ] && [ -f /tmp/sqlserver-stub.pid ] && kill "$(cat /tmp/sqlserver-stub.pid)" 2>/dev/null; then
  for i in $(seq 20); do odpowiada "$PORT" || break; sleep 0.5; done
fi
if ! odpowiada "$PORT"; then
  dotnet build -c Release -nologo -v q SqlServer.csproj >/tmp/sqlserver-stub-build.log 2>&1 3>&- ||
    { cat /tmp/sqlserver-stub-build.log >&2; exit 1; }
  # bez deskryptora 3: flock (np. flock /tmp/przeceny-build.lock bash start.sh) trzyma na nim blokadę, serwer w tle by ją przejął
  nohup dotnet bin/Release/net10.0/SqlServer.dll "$PORT" </dev/null >"$LOG" 2>&1 3>&- &
  echo $! >/tmp/sqlserver-stub.pid
  for i in $(seq 60); do odpowiada "$PORT" && break; sleep 0.5; done
  odpowiada "$PORT" || { echo "Serwer TDS nie odpowiada na porcie $PORT, log: $LOG" >&2; tail "$LOG" >&2; exit 1; }
fi
echo "SQL Server (PostgreSQL) gotowy: localhost,$PORT, baza subiekt, login subiekt, hasło Subiekt123!"
