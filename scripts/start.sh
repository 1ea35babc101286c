#!/usr/bin/env bash
# Starts the site on 127.0.0.1 with its stand-ins, in the background: the SMTP server that the
# site's mail goes to, the proxy that stands in for the outside lookup hosts, fastcgi-mono-server4
# and nginx. Creates the database from src/App_Data/MireTec.sql when it is missing.
# scripts/stop.sh stops them.
# MIRETEC_WEBROOT, MIRETEC_RUNDIR and the MIRETEC_*PORT variables let the tests run a copy.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
WEBROOT=${MIRETEC_WEBROOT:-$root/src}
RUNDIR=${MIRETEC_RUNDIR:-$root/.run}
PORT=${MIRETEC_PORT:-8080}
FCGI_PORT=${MIRETEC_FCGI_PORT:-9095}
PROXY_PORT=${MIRETEC_PROXY_PORT:-3128}

"$root/scripts/stop.sh"
mkdir -p "$RUNDIR/tmp"
[ -f "$WEBROOT/bin/MireTec.dll" ] || dotnet build "$root/src/MireTec.csproj" -nologo -v quiet

db="$WEBROOT/App_Data/MireTec.db"
[ -f "$db" ] || sqlite3 "$db" < "$WEBROOT/App_Data/MireTec.sql"

# The SMTP server listens where the site's configuration (Server, Port) sends the mail.
smtp_port=$(sqlite3 "$db" "SELECT Value FROM Config WHERE Id = 'Port'")
/usr/bin/python3 -u -m aiosmtpd -n -l "127.0.0.1:$smtp_port" > "$RUNDIR/mail.log" 2>&1 &
echo $! > "$RUNDIR/smtp.pid"

# The domain check and page-rank lookups reach their outside hosts through the stand-in proxy
# (stubs/lookup-proxy); the site's calls to itself go direct.
/usr/bin/python3 -u "$root/stubs/lookup-proxy/proxy.py" "$PROXY_PORT" > "$RUNDIR/proxy.log" 2>&1 &
echo $! > "$RUNDIR/proxy.pid"

http_proxy="http://127.0.0.1:$PROXY_PORT" no_proxy="127.0.0.1,localhost" \
TMPDIR="$RUNDIR/tmp" \
    fastcgi-mono-server4 /applications=/:"$WEBROOT" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
    > "$RUNDIR/fastcgi.log" 2>&1 &
echo $! > "$RUNDIR/fastcgi.pid"

sed -e "s#RUNDIR#$RUNDIR#g; s#WEBROOT#$WEBROOT#g; s#FCGI_PORT#$FCGI_PORT#g; s#PORT#$PORT#g" \
    "$root/scripts/nginx.conf" > "$RUNDIR/nginx.conf"
nginx -c "$RUNDIR/nginx.conf" > "$RUNDIR/nginx.log" 2>&1 &

url="http://127.0.0.1:$PORT"
for _ in $(seq 1 120); do
    if [ "$(curl -s -o /dev/null -m 60 -w "%{http_code}" "$url/tenmien/quan-tri")" = 200 ]; then
        break
    fi
    sleep 1
done
echo "MireTec: $url  (admin: $url/tenmien/quan-tri, user admin, password admin123)"
echo "Mail sent by the site: $RUNDIR/mail.log"
