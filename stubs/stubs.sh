# Sourced by stubs/run.sh and tests/run.sh: starts the stand-ins on 127.0.0.1 in the background and
# stops them when the calling script exits. Their consoles (what each received) go to $STUB_LOGS.
#   controller stand-in   (stubs/Controller)  port 10001, table stubs/Controller/controller.txt
#   SQL Server stand-in   (stubs/SqlServer)   port 14330, data in $STUB_LOGS/ReefStatus.sqlite
#   SMTP sink             (Debian's python3-aiosmtpd) port 2525
stubs=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
STUB_LOGS=${STUB_LOGS:-/tmp/reefstatus-stubs}
mkdir -p "$STUB_LOGS"
stub_pids=()
mono "$stubs/Controller/bin/Debug/net48/Controller.exe" 10001 "$stubs/Controller/controller.txt" > "$STUB_LOGS/controller.log" 2>&1 &
stub_pids+=($!)
mono "$stubs/SqlServer/bin/Debug/net48/SqlServer.exe" 14330 "$STUB_LOGS/ReefStatus.sqlite" > "$STUB_LOGS/sqlserver.log" 2>&1 &
stub_pids+=($!)
/usr/bin/python3 -m aiosmtpd -n -d -c aiosmtpd.handlers.Debugging -l 127.0.0.1:2525 > "$STUB_LOGS/smtp.log" 2>&1 &
stub_pids+=($!)
trap 'kill "${stub_pids[@]}" 2>/dev/null' EXIT
for port in 10001 14330 2525; do
    for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done
