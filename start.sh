#!/usr/bin/env bash
# Builds and starts the service at http://127.0.0.1:8080/Default.svc, with PostgreSQL, the SMTP
# stand-in, fastcgi-mono-server4 and nginx, installing what is missing; leaves them running.
set -euo pipefail
cd "$(dirname "$0")"

need=()
command -v fastcgi-mono-server4 >/dev/null || need+=(mono-fastcgi-server4)
command -v nginx >/dev/null || need+=(nginx-light)
command -v pg_ctlcluster >/dev/null || need+=(postgresql)
[ -x /usr/bin/python3 ] || need+=(python3)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${need[@]}"
fi

built=$(stat -c %Y src/bin/ProductDataFinal.dll 2>/dev/null || true)
dotnet build src -nologo -v q
# Mono's ASP.NET crashes when it reloads a changed assembly: start it anew instead.
if [ "$built" != "$(stat -c %Y src/bin/ProductDataFinal.dll)" ]; then
  pkill -9 -f 'fastcgi-mono-server4.exe' || true
  while pgrep -f 'fastcgi-mono-server4.exe' >/dev/null; do sleep 0.2; done
fi
mkdir -p .run/tmp

pg_lsclusters -h | grep -q online || pg_ctlcluster 15 main start
if ! runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'PromoStandardDB'" | grep -q 1; then
  runuser -u postgres -- psql -q -c "CREATE ROLE promostandards LOGIN PASSWORD 'promostandards'" \
    -c 'CREATE DATABASE "PromoStandardDB" OWNER promostandards'
fi
PGPASSWORD=promostandards PGOPTIONS='-c client_min_messages=warning' psql -h 127.0.0.1 -U promostandards \
  -d PromoStandardDB -v ON_ERROR_STOP=1 -q -f src/App_Data/PromoStandardDB.sql

grep -q ' smtp.emailsrvr.com$' /etc/hosts || echo '127.0.0.1 smtp.emailsrvr.com' >> /etc/hosts
if ! pgrep -f 'DebuggingServer 127.0.0.1:587' >/dev/null; then
  setsid stubs/smtp.sh </dev/null >/dev/null 2>&1 &
fi

if ! pgrep -f 'fastcgi-mono-server4.exe' >/dev/null; then
  setsid fastcgi-mono-server4 --applications=/:"$PWD/src" --socket=tcp:127.0.0.1:9000 </dev/null >.run/fastcgi.log 2>&1 &
fi
[ -f .run/nginx.pid ] && kill -0 "$(cat .run/nginx.pid)" 2>/dev/null || nginx -p "$PWD/" -c nginx.conf

for _ in $(seq 120); do
  curl -sf -o /dev/null 'http://127.0.0.1:8080/Default.svc?wsdl' && exit 0
  sleep 1
done
echo "start.sh: http://127.0.0.1:8080/Default.svc?wsdl does not answer; see .run/fastcgi.log" >&2
exit 1
