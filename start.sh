#!/bin/bash
# Builds the site, lays the sign-in schema and serves the site on http://127.0.0.1:$PORT/ (default 8080):
# fastcgi-mono-server4 on $FCGI_PORT (default PORT + 1000) behind nginx. Ctrl-C stops both.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1000))}
dotnet build src -nologo -v q
sqlite3 src/App_Data/aspnetdb.sqlite < src/App_Data/aspnetdb.sql
run=$(mktemp -d)
mkdir "$run/tmp"
sed "s/@PORT@/$PORT/; s/@FCGI_PORT@/$FCGI_PORT/" nginx.conf > "$run/nginx.conf"
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
nginx -p "$run" -c "$run/nginx.conf" -g "daemon off; pid $run/nginx.pid;" &
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:$FCGI_PORT &
echo "Serving http://127.0.0.1:$PORT/"
wait
