#!/usr/bin/env bash
# Builds the library and runs its tests on a clean checkout: installs and starts MariaDB where
# it is missing, creates the database "paytm" with its user, loads the schema, then dotnet test.
set -euo pipefail
cd "$(dirname "$0")"
if ! dpkg -s mariadb-server >/dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
service mariadb start >/dev/null
mariadb -e "CREATE DATABASE IF NOT EXISTS paytm;
    CREATE USER IF NOT EXISTS 'paytm'@'localhost' IDENTIFIED BY 'paytm';
    GRANT ALL ON paytm.* TO 'paytm'@'localhost';"
mariadb paytm < db/schema.sql
dotnet test
