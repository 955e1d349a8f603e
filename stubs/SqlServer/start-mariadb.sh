#!/usr/bin/env bash
# Stand-in for SQL Server: installs (if needed) and starts the local MariaDB server that the
# SqlServer stand-in library (stubs/SqlServer) talks to. Run as root. Idempotent.
#
# Environment (all optional):
#   ZENBERIO_MARIADB_PORT     TCP port on 127.0.0.1           (default 3310)
#   ZENBERIO_MARIADB_BASE     folder for data, socket, pid, log (default /var/tmp/zenberio-mariadb)
#   ZENBERIO_MARIADB_DB       database to create                (default ZenbeRio)
#   ZENBERIO_MARIADB_USER     user to create                    (default zenberio)
#   ZENBERIO_MARIADB_PASSWORD its password                      (default zenberio)
set -euo pipefail

PORT="${ZENBERIO_MARIADB_PORT:-3310}"
BASE="${ZENBERIO_MARIADB_BASE:-/var/tmp/zenberio-mariadb}"
DB="${ZENBERIO_MARIADB_DB:-ZenbeRio}"
DBUSER="${ZENBERIO_MARIADB_USER:-zenberio}"
DBPASS="${ZENBERIO_MARIADB_PASSWORD:-zenberio}"

DATADIR="$BASE/data"
SOCKET="$BASE/mariadb.sock"
PIDFILE="$BASE/mariadb.pid"
LOGFILE="$BASE/mariadb.log"
CHARSET=utf8mb4
COLLATION=utf8mb4_general_ci

log() { echo "start-mariadb: $*"; }

find_bin() {
    local n
    for n in "$@"; do
        if command -v "$n" >/dev/null 2>&1; then command -v "$n"; return 0; fi
        if [ -x "/usr/sbin/$n" ]; then echo "/usr/sbin/$n"; return 0; fi
        if [ -x "/usr/bin/$n" ]; then echo "/usr/bin/$n"; return 0; fi
    done
    return 1
}

if [ "$(id -u)" != "0" ]; then
    echo "start-mariadb: must run as root" >&2
    exit 1
fi

# 1. Install Debian's MariaDB server when it is missing. The package would start its own
#    system service on port 3306; a temporary policy-rc.d keeps it from doing so.
if ! find_bin mariadbd mysqld >/dev/null; then
    log "installing mariadb-server"
    export DEBIAN_FRONTEND=noninteractive
    created_policy=0
    if [ ! -e /usr/sbin/policy-rc.d ]; then
        printf '#!/bin/sh\nexit 101\n' > /usr/sbin/policy-rc.d
        chmod +x /usr/sbin/policy-rc.d
        created_policy=1
    fi
    apt-get update -q
    apt-get install -y -q --no-install-recommends mariadb-server mariadb-client
    if [ "$created_policy" = 1 ]; then rm -f /usr/sbin/policy-rc.d; fi
fi

MARIADBD="$(find_bin mariadbd mysqld)"
CLIENT="$(find_bin mariadb mysql)"
ADMIN="$(find_bin mariadb-admin mysqladmin)"
INSTALLDB="$(find_bin mariadb-install-db mysql_install_db)"

RUNUSER=root
if id mysql >/dev/null 2>&1; then RUNUSER=mysql; fi

ping_server() {
    "$ADMIN" --no-defaults --socket="$SOCKET" -uroot ping >/dev/null 2>&1
}

sql() {
    "$CLIENT" --no-defaults --socket="$SOCKET" -uroot --batch -e "$1"
}

ensure_db_and_user() {
    sql "CREATE DATABASE IF NOT EXISTS \`$DB\` CHARACTER SET $CHARSET COLLATE $COLLATION;
CREATE USER IF NOT EXISTS '$DBUSER'@'%' IDENTIFIED BY '$DBPASS';
CREATE USER IF NOT EXISTS '$DBUSER'@'localhost' IDENTIFIED BY '$DBPASS';
ALTER USER '$DBUSER'@'%' IDENTIFIED BY '$DBPASS';
ALTER USER '$DBUSER'@'localhost' IDENTIFIED BY '$DBPASS';
GRANT ALL PRIVILEGES ON *.* TO '$DBUSER'@'%' WITH GRANT OPTION;
GRANT ALL PRIVILEGES ON *.* TO '$DBUSER'@'localhost' WITH GRANT OPTION;
FLUSH PRIVILEGES;"
}

# 2. Already running? Then there is nothing to do but make sure the database and user exist.
if ping_server; then
    ensure_db_and_user
    log "already running on 127.0.0.1:$PORT"
    exit 0
fi

mkdir -p "$BASE" "$DATADIR"
chown -R "$RUNUSER" "$BASE"

# 3. Initialise the data directory once.
if [ ! -d "$DATADIR/mysql" ]; then
    log "initialising $DATADIR"
    "$INSTALLDB" --no-defaults --user="$RUNUSER" --datadir="$DATADIR" \
        --lower-case-table-names=1 --skip-test-db --auth-root-authentication-method=socket \
        >"$BASE/install-db.log" 2>&1 || { cat "$BASE/install-db.log" >&2; exit 1; }
fi

# 4. Start the server in the background, detached from this shell.
rm -f "$SOCKET" "$PIDFILE"
log "starting mariadbd on 127.0.0.1:$PORT"
setsid "$MARIADBD" --no-defaults \
    --user="$RUNUSER" \
    --datadir="$DATADIR" \
    --socket="$SOCKET" \
    --pid-file="$PIDFILE" \
    --log-error="$LOGFILE" \
    --bind-address=127.0.0.1 \
    --port="$PORT" \
    --lower-case-table-names=1 \
    --character-set-server="$CHARSET" \
    --collation-server="$COLLATION" \
    --skip-name-resolve \
    --max-connections=500 \
    --innodb-buffer-pool-size=256M \
    --innodb-flush-log-at-trx-commit=2 \
    </dev/null >/dev/null 2>&1 &

# 5. Wait until it answers.
for _ in $(seq 1 120); do
    if ping_server; then break; fi
    sleep 0.5
done
if ! ping_server; then
    echo "start-mariadb: server did not come up; log follows" >&2
    tail -n 50 "$LOGFILE" >&2 || true
    exit 1
fi

ensure_db_and_user
log "ready: Server=127.0.0.1,$PORT;Database=$DB;User Id=$DBUSER;Password=$DBPASS"
