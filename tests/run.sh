#!/bin/bash
# Builds the solution and runs every test. Starts MariaDB, PostgreSQL and Firebird when they are
# not running, and creates the test database and user in each; the tests create their own tables.
set -e
cd "$(dirname "$0")/.."

dotnet build FireStarter.sln -c Release

service mariadb status >/dev/null 2>&1 || service mariadb start
service postgresql status >/dev/null 2>&1 || service postgresql start
service firebird3.0 status >/dev/null 2>&1 || service firebird3.0 start

mysql -uroot -e "CREATE DATABASE IF NOT EXISTS firestarter_test;
  CREATE USER IF NOT EXISTS 'firestarter'@'localhost' IDENTIFIED BY 'firestarter';
  GRANT ALL ON firestarter_test.* TO 'firestarter'@'localhost';"

cd /tmp
if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'firestarter'\"" | grep -q 1; then
    su postgres -c "psql -c \"CREATE USER firestarter PASSWORD 'firestarter'\""
fi
if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = 'firestarter_test'\"" | grep -q 1; then
    su postgres -c "createdb -O firestarter firestarter_test"
fi
cd - >/dev/null

# The server owns the database file when it creates it.
. /etc/firebird/3.0/SYSDBA.password
export FS_FIREBIRD_PASSWORD="${FS_FIREBIRD_PASSWORD:-$ISC_PASSWORD}"
if [ ! -f /var/lib/firebird/3.0/data/firestarter_test.fdb ]; then
    echo "CREATE DATABASE 'localhost:/var/lib/firebird/3.0/data/firestarter_test.fdb' USER 'SYSDBA' PASSWORD '$ISC_PASSWORD';" | isql-fb -q
fi

mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Release/net48/FireStarter.Tests.dll
