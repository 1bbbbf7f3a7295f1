#!/bin/bash
# Starts Debian's snmpd (apt-get install snmpd) with this folder's snmpd.conf on udp 127.0.0.1:161
# (needs root), as the SNMP agent of a datalogger for 006. Does nothing if it is already running.
# Pid and log go to $SNMPD_STATE_DIR (default /tmp/joy-snmpd).
set -eu
HERE="$(cd "$(dirname "$0")" && pwd)"
STATE="${SNMPD_STATE_DIR:-/tmp/joy-snmpd}"
mkdir -p "$STATE"
if [ -f "$STATE/snmpd.pid" ] && kill -0 "$(cat "$STATE/snmpd.pid")" 2>/dev/null; then
    echo "snmpd already running (pid $(cat "$STATE/snmpd.pid"))"; exit 0
fi
MIBS= /usr/sbin/snmpd -C -c "$HERE/snmpd.conf" -p "$STATE/snmpd.pid" -Lf "$STATE/snmpd.log"
for i in $(seq 1 20); do
    if [ -s "$STATE/snmpd.pid" ] && kill -0 "$(cat "$STATE/snmpd.pid")" 2>/dev/null; then
        echo "snmpd runs on udp 127.0.0.1:161 (pid $(cat "$STATE/snmpd.pid"))"; exit 0
    fi
    sleep 0.5
done
echo "snmpd did not start; see $STATE/snmpd.log" >&2
cat "$STATE/snmpd.log" >&2 || true
exit 1
