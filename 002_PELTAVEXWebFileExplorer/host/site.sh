#!/usr/bin/env bash
# Serves the site on 127.0.0.1:$PORT: mono's FastCGI server behind nginx.
#   site.sh start   builds the repo's site, starts both in the background
#   site.sh stop    stops both
# PORT (default 8080) is the one place the port is set; SITE_ROOT (default ../src) and
# RUN_DIR (default .run at the repo's top) may point elsewhere.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
SITE_ROOT=$(cd "${SITE_ROOT:-$here/../src}" && pwd)
RUN_DIR=${RUN_DIR:-$here/../../.run}
mkdir -p "$RUN_DIR/tmp"
RUN_DIR=$(cd "$RUN_DIR" && pwd)

stop() {
    [ -f "$RUN_DIR/nginx.pid" ] && kill "$(cat "$RUN_DIR/nginx.pid")" 2>/dev/null || true
    [ -f "$RUN_DIR/mono.pid" ] && kill "$(cat "$RUN_DIR/mono.pid")" 2>/dev/null || true
    rm -f "$RUN_DIR/nginx.pid" "$RUN_DIR/mono.pid" "$RUN_DIR/mono.sock"
}

if [ "${1:-start}" = stop ]; then stop; exit 0; fi
stop

# the build writes into the repo's src/bin; a copy elsewhere comes already built
if [ "$SITE_ROOT" = "$(cd "$here/../src" && pwd)" ]; then
    dotnet build "$here/../PELTAVEX.Web.FileExplorer.csproj" -nologo -v q
fi

sed -e "s|@PORT@|$PORT|g" -e "s|@ROOT@|$SITE_ROOT|g" -e "s|@RUN@|$RUN_DIR|g" "$here/nginx.conf" > "$RUN_DIR/nginx.conf"

export MONO_IOMAP=all
nohup fastcgi-mono-server4 /applications=/:"$SITE_ROOT" /socket=unix:"$RUN_DIR/mono.sock" \
    > "$RUN_DIR/mono.log" 2>&1 < /dev/null &
echo $! > "$RUN_DIR/mono.pid"
for _ in $(seq 100); do [ -S "$RUN_DIR/mono.sock" ] && break; sleep 0.1; done
chmod 666 "$RUN_DIR/mono.sock"
nginx -p "$RUN_DIR/" -c "$RUN_DIR/nginx.conf"
echo "serving $SITE_ROOT on http://127.0.0.1:$PORT/"
