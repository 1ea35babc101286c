#!/usr/bin/env bash
# Stops what scripts/start.sh started for the same MIRETEC_RUNDIR.
root=$(cd "$(dirname "$0")/.." && pwd)
RUNDIR=${MIRETEC_RUNDIR:-$root/.run}
for name in nginx fastcgi proxy smtp; do
    pidfile="$RUNDIR/$name.pid"
    if [ -f "$pidfile" ]; then
        kill "$(cat "$pidfile")" 2>/dev/null
        rm -f "$pidfile"
    fi
done
exit 0
