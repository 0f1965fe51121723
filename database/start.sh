#!/usr/bin/env bash
# Starts zalviTor's PostgreSQL database on 127.0.0.1:5432 (Debian's postgresql, installed when
# missing) and loads database/*.sql in name order. Safe to run again; --reset drops and recreates
# the database first. Run as root (or a user with sudo).
#   ZALVITOR_DB, ZALVITOR_DB_USER, ZALVITOR_DB_PASSWORD: database and login (default zalvitor).
#   ZALVITOR_DB_OSUSER: the role used by connection strings without a user name (Integrated
#   Security): SqlBase then logs in as user@domain, as PgCore does; trusted from 127.0.0.1 only.
#   ZALVITOR_2LOOK_DB: the replacement of the 2look database (default 2lookC), with 00_functions.sql
#   and database/2look/*.sql; the 2look settings of an administration name it in their connection string.
set -euo pipefail
cd "$(dirname "$0")"
DB=${ZALVITOR_DB:-zalvitor}
DBUSER=${ZALVITOR_DB_USER:-zalvitor}
DBPASS=${ZALVITOR_DB_PASSWORD:-zalvitor}
LOOKDB=${ZALVITOR_2LOOK_DB:-2lookC}
OSUSER=${ZALVITOR_DB_OSUSER:-${SUDO_USER:-$(id -un)}@$(hostname)}
RESET=0; [ "${1:-}" = "--reset" ] && RESET=1

as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else sudo -u postgres "$@"; fi; }
as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }

if ! command -v pg_ctlcluster >/dev/null || ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
  as_root apt-get update -qq
  as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
VER=$(ls /usr/lib/postgresql | sort -V | tail -1)
if ! pg_lsclusters -h | awk '{print $1" "$2}' | grep -qx "$VER main"; then
  as_root pg_createcluster "$VER" main --port 5432 >/dev/null
fi
as_root pg_conftool -s "$VER" main remove listen_addresses
as_root pg_conftool -s "$VER" main set port 5432
printf "listen_addresses = '127.0.0.1'\n" | as_root tee "/etc/postgresql/$VER/main/conf.d/zalvitor.conf" >/dev/null
HBA=/etc/postgresql/$VER/main/pg_hba.conf
as_root sed -i '/# zalvitor$/d' "$HBA"
as_root sed -i "1i host all \"$OSUSER\" 127.0.0.1/32 trust # zalvitor" "$HBA"

if pg_lsclusters -h | awk -v v="$VER" '$1==v && $2=="main" {print $4}' | grep -q online; then
  if [ "$(as_postgres psql -p 5432 -Atc 'show listen_addresses')" = 127.0.0.1 ]; then
    as_root pg_ctlcluster "$VER" main reload
  else
    as_root pg_ctlcluster "$VER" main restart
  fi
else
  as_root pg_ctlcluster "$VER" main start
fi
pg_isready -q -h 127.0.0.1 -p 5432 -t 60

psql_pg() { as_postgres psql -p 5432 -X -q -v ON_ERROR_STOP=1 -v db="$DB" -v ldb="$LOOKDB" -v u="$DBUSER" -v p="$DBPASS" -v os="$OSUSER" "$@"; }
if [ $RESET = 1 ]; then
  psql_pg -c "drop database if exists \"$DB\" with (force)"
  psql_pg -c "drop database if exists \"$LOOKDB\" with (force)"
fi
psql_pg <<'SQL'
set client_min_messages = warning;
select format('create role %I login', :'u') where not exists (select from pg_roles where rolname = :'u') \gexec
alter role :"u" login createdb password :'p';
select format('create role %I login', :'os') where not exists (select from pg_roles where rolname = :'os') \gexec
alter role :"os" login createdb;
grant :"u" to :"os";
select format('create database %I owner %I', :'db', :'u') where not exists (select from pg_database where datname = :'db') \gexec
select format('create database %I owner %I', :'ldb', :'u') where not exists (select from pg_database where datname = :'ldb') \gexec
-- public before pg_catalog: the T-SQL versions in 00_functions.sql (count returning int, ...) win;
-- for the logins too, so that a database restored from a dump (SqlBaseUtility) has it as well.
alter database :"db" set search_path = public, pg_catalog;
alter database :"ldb" set search_path = public, pg_catalog;
alter role :"u" set search_path = public, pg_catalog;
alter role :"os" set search_path = public, pg_catalog;
-- RESTORE HEADERONLY's counterpart (30_priviVel.sql) reads the backup file on the server; in template1 too, so
-- that a database made from it (as a restore makes one) holds the grant that a dump of these carries
grant pg_read_server_files to :"u";
\connect template1
grant execute on function pg_read_binary_file(text, bigint, bigint) to :"u";
\connect :"db"
grant execute on function pg_read_binary_file(text, bigint, bigint) to :"u";
SQL
load() { PGPASSWORD=$DBPASS PGOPTIONS="-c client_min_messages=warning" psql -h 127.0.0.1 -p 5432 -U "$DBUSER" -d "$1" -X -q -v ON_ERROR_STOP=1 -f "$2"; }
for f in $(ls ./*.sql 2>/dev/null | LC_ALL=C sort); do load "$DB" "$f"; done
for f in ./00_functions.sql $(ls ./2look/*.sql | LC_ALL=C sort); do load "$LOOKDB" "$f"; done
echo "PostgreSQL $VER on 127.0.0.1:5432, database $DB (and the 2look database $LOOKDB), login $DBUSER (and $OSUSER without password)"
