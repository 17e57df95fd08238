#!/usr/bin/env bash
# Serves the example on 127.0.0.1:8080: the SQL Server stand-in (14330), fastcgi-mono-server4 (9000)
# and nginx. Usage: serve.sh start | stop
cd "$(dirname "$0")"
app="$PWD"
root="$(cd ../.. && pwd)"
mkdir -p App_Data
case "$1" in
start)
    nohup mono "$root/stubs/SqlServer/bin/Debug/net48/SqlServerStandIn.exe" 14330 App_Data/standin.db "$root/Elsalin.Utils/sql/HttpRequests.sql" > App_Data/standin.log 2>&1 &
    echo $! > App_Data/standin.pid
    MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$app" /socket=tcp:127.0.0.1:9000 > App_Data/fastcgi.log 2>&1 &
    echo $! > App_Data/fastcgi.pid
    nginx -p "$app/" -c nginx.conf
    echo "Open http://127.0.0.1:8080/Default.aspx?text=badword"
    ;;
stop)
    nginx -p "$app/" -c nginx.conf -s stop
    kill $(cat App_Data/fastcgi.pid) $(cat App_Data/standin.pid) 2>/dev/null
    rm -f App_Data/fastcgi.pid App_Data/standin.pid
    ;;
*)
    echo "usage: $0 start|stop"
    exit 1
    ;;
esac
