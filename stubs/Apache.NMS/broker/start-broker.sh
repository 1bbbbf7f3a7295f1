#!/bin/bash
# Starts Debian's ActiveMQ broker (apt-get install activemq) with this folder's activemq.xml:
# OpenWire on 127.0.0.1:61616 only. Does nothing if the port already answers; otherwise starts it
# in the background and waits (at most 120 s) until the port answers.
# State (KahaDB, log, pid) goes to $ACTIVEMQ_STATE_DIR (default /tmp/joy-activemq).
set -eu
HERE="$(cd "$(dirname "$0")" && pwd)"
STATE="${ACTIVEMQ_STATE_DIR:-/tmp/joy-activemq}"
answers() { (exec 3<>/dev/tcp/127.0.0.1/61616) 2>/dev/null; }

if answers; then echo "broker already answers on 127.0.0.1:61616"; exit 0; fi
mkdir -p "$STATE/data"
nohup java -Xms64m -Xmx256m \
    -Dactivemq.home=/usr/share/activemq -Dactivemq.base="$STATE" -Dactivemq.conf="$HERE" \
    -Dactivemq.data="$STATE/data" -Dactivemq.classpath=/usr/share/activemq/lib/ -Dlog4j.configuration="file:$HERE/log4j.properties" \
    -jar /usr/share/activemq/bin/activemq.jar start "xbean:file:$HERE/activemq.xml" \
    > "$STATE/broker.log" 2>&1 < /dev/null &
echo $! > "$STATE/broker.pid"
for i in $(seq 1 120); do
    if answers; then echo "broker answers on 127.0.0.1:61616 (pid $(cat "$STATE/broker.pid"))"; exit 0; fi
    if ! kill -0 "$(cat "$STATE/broker.pid")" 2>/dev/null; then break; fi
    sleep 1
done
echo "broker did not start; see $STATE/broker.log" >&2
tail -20 "$STATE/broker.log" >&2
exit 1
