#!/usr/bin/env bash
# Builds, starts what the program needs from stubs/ (the cloud server with the Relay endpoint on
# port 8420, and the uploader service), then runs the host on a capture file:
#   bash stubs/try.sh [CAPTURE_FILE]
# The stand-ins stop when the host ends. The uploader writes HKLM and /usr/share, so run as root.
set -eu
cd "$(dirname "$0")/.."
dotnet build Relay.sln -nologo -v q >/dev/null
out=bin/Debug/net48
mono stubs/CloudServer/$out/CloudServer.exe 8420 & cloud=$!
sleep 1
mono stubs/UploaderService/$out/UploaderService.exe http://127.0.0.1:8420/relay/rest.ashx & uploader=$!
trap 'kill $cloud $uploader 2>/dev/null' EXIT
sleep 1
mono stubs/Host/$out/Host.exe "${1:-stubs/Host/sample-capture.png}"
