#!/usr/bin/env bash
# Starts the program: builds the solution into the site's bin/ (004_ServerDemo/src/bin), then runs
# fastcgi-mono-server4 on a loopback port with nginx in front of it on 127.0.0.1:$PORT, in the
# foreground until stopped. PORT (8080) and FASTCGI_PORT (9000) may be set; NO_BUILD=1 skips the build.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
site=$here/004_ServerDemo/src
if [ "${NO_BUILD:-0}" != 1 ]; then
  dotnet build "$here/Enterprise.sln" -nologo -v q
fi
run=$(mktemp -d)
mkdir -p "$site/App_Data" "$site/log"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log stderr;
events {}
http {
  access_log off;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  include /etc/nginx/mime.types;
  server {
    listen 127.0.0.1:$PORT;
    root $site;
    index Default.aspx;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_index Default.aspx;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
    }
  }
}
CONF
export MONO_IOMAP=all
cd "$site"
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:"$FASTCGI_PORT" &
fcgi=$!
nginx -c "$run/nginx.conf" -p "$run" &
web=$!
trap 'kill $fcgi $web 2>/dev/null; wait 2>/dev/null; rm -rf "$run"' EXIT INT TERM
echo "serving http://127.0.0.1:$PORT/"
wait -n $fcgi $web
