#!/usr/bin/env bash
# Installs what the program and its tests need on a new Debian machine (run as root) and starts
# the SQL Server stand-in database on 127.0.0.1.
set -euo pipefail
cd "$(dirname "$0")"
packages=(fonts-dejavu-core poppler-utils)
missing=()
for p in "${packages[@]}"; do dpkg -s "$p" >/dev/null 2>&1 || missing+=("$p"); done
if ((${#missing[@]})); then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${missing[@]}"
fi
bash stubs/SqlServer/start-mariadb.sh
