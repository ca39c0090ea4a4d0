#!/bin/sh
# Starts the stand-ins for the web services (server.py, on 127.0.0.1 only) in the background and
# prints the PID to stop it with: kill PID. Installs Debian's MapServer and font where missing.
# The port is STUBS_PORT, 8765 by default.
cd "$(dirname "$0")" || exit 1
if ! command -v mapserv >/dev/null || [ ! -f /usr/share/fonts/truetype/dejavu/DejaVuSans.ttf ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq cgi-mapserver fonts-dejavu-core >/dev/null || exit 1
fi
port=${STUBS_PORT:-8765}
up() {
    python3 -c "import urllib.request as u; u.build_opener(u.ProxyHandler({})).open('http://127.0.0.1:$port/Gaia/GaiaOnlineData.xml', timeout=1)" 2>/dev/null
}
if up; then
    echo "Port $port already answers: stop that server first, or set STUBS_PORT" >&2
    exit 1
fi
STUBS_PORT=$port nohup python3 server.py >server.log 2>&1 &
pid=$!
for _ in $(seq 1 100); do
    if up; then
        echo "Stand-in services on http://127.0.0.1:$port/ (PID $pid; stop with: kill $pid)"
        exit 0
    fi
    kill -0 $pid 2>/dev/null || break
    sleep 0.2
done
cat server.log >&2
kill $pid 2>/dev/null
exit 1
