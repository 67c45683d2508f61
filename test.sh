#!/bin/bash
# Builds the site and its tests, starts the site on port $PORT (default 8090), runs the tests
# against it over HTTP, then stops the site.
set -e
cd "$(dirname "$0")"
export PORT=${PORT:-8090}
dotnet build tests -nologo -v q
log=$(mktemp)
setsid ./start.sh > "$log" 2>&1 &
site=$!
trap 'kill -- -$site 2>/dev/null; rm -f "$log"' EXIT
for i in $(seq 120); do
    curl -sf -o /dev/null "http://127.0.0.1:$PORT/" && break
    kill -0 $site 2>/dev/null || { cat "$log"; exit 1; }
    sleep 1
done
SITE_URL="http://127.0.0.1:$PORT/" dotnet test tests --no-build -nologo
