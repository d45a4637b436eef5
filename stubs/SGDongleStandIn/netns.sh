#!/usr/bin/env bash
# The network namespace in which the driver meets the SG dongle stand-in (run as root).
# A veth pair gives the host side and the dongle side their own addresses on one subnet; the
# driver refuses loopback interfaces. Commands run inside it get NORVANO_HOST_IP and
# NORVANO_DONGLE_IP. NORVANO_NS names another namespace, so that two runs do not meet.
#   netns.sh up                 make the namespace
#   netns.sh run CMD [ARGS]     run a command inside it (e.g. dotnet test NorvaNo.sln --no-build)
#   netns.sh standin [OPTIONS]  start the stand-in inside it on the dongle side's address
#   netns.sh down               remove the namespace
set -euo pipefail
NS=${NORVANO_NS:-norvano}
HOST_IP=10.213.0.1
DONGLE_IP=10.213.0.2
PREFIX=24
here=$(cd "$(dirname "$0")" && pwd)

case "${1:-}" in
    up)
        ip netns del "$NS" 2>/dev/null || true
        ip netns add "$NS"
        ip -n "$NS" link set lo up
        ip -n "$NS" link add nv-host type veth peer name nv-dongle
        ip -n "$NS" addr add "$HOST_IP/$PREFIX" dev nv-host
        ip -n "$NS" addr add "$DONGLE_IP/$PREFIX" dev nv-dongle
        ip -n "$NS" link set nv-host up
        ip -n "$NS" link set nv-dongle up
        ;;
    run)
        shift
        exec ip netns exec "$NS" env NORVANO_HOST_IP="$HOST_IP" NORVANO_DONGLE_IP="$DONGLE_IP" "$@"
        ;;
    standin)
        shift
        exec ip netns exec "$NS" mono "$here/bin/Debug/net48/SGDongleStandIn.exe" --ip "$DONGLE_IP" "$@"
        ;;
    down)
        ip netns del "$NS" 2>/dev/null || true
        ;;
    *)
        sed -n '2,9p' "$0"
        exit 2
        ;;
esac
