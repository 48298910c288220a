#!/usr/bin/env bash
# Installs what is missing (Mono, Thrift, MariaDB), starts MariaDB, creates the databases and their user,
# builds the solution and runs the tests under Mono.
set -e
cd "$(dirname "$0")/.."
SUDO=$([ "$(id -u)" = 0 ] || echo sudo)
if ! command -v mono >/dev/null || ! command -v thrift >/dev/null || ! command -v mysqld_safe >/dev/null; then
    $SUDO apt-get update
    $SUDO env DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete thrift-compiler mariadb-server
fi
if ! $SUDO mysqladmin -uroot ping >/dev/null 2>&1; then
    ($SUDO mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 30); do $SUDO mysqladmin -uroot ping >/dev/null 2>&1 && break; sleep 1; done
fi
$SUDO mysql -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS thrifttowebservice;
CREATE DATABASE IF NOT EXISTS thrifttowebservice_test;
CREATE USER IF NOT EXISTS 'thrift'@'127.0.0.1' IDENTIFIED BY 'thrift';
GRANT ALL ON thrifttowebservice.* TO 'thrift'@'127.0.0.1';
GRANT ALL ON thrifttowebservice_test.* TO 'thrift'@'127.0.0.1';
SQL
dotnet build ThriftToWebService.slnx
cd tests/ThriftToWebService.Tests/bin/Debug/net48
mono xunit.console.exe ThriftToWebService.Tests.dll
