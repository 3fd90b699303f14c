#!/usr/bin/env bash
# Builds everything and runs the tests under Mono and Xvfb; installs both when missing.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
    SUDO=""; [ "$(id -u)" -eq 0 ] || SUDO="sudo"
    $SUDO apt-get update
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y mono-complete xvfb
fi
# The stand-ins for the maker's servers (stubs/StubServers) are reached by the program's own host names
HOSTS_LINE="127.0.0.1 publish.veldedor.com publish.fightlog.example upload.server.example errorreport.solreren.com account.stats-app.example account.updates.example logserver.example"
if ! grep -qxF "$HOSTS_LINE" /etc/hosts; then
    SUDO=""; [ "$(id -u)" -eq 0 ] || SUDO="sudo"
    echo "$HOSTS_LINE" | $SUDO tee -a /etc/hosts >/dev/null
fi
dotnet build VeldeDor.sln
RUNNER="$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe | head -n 1)"
MONO_IOMAP=all xvfb-run -a mono "$RUNNER" tests/VeldeDor.Tests/bin/Debug/net48/VeldeDor.Tests.dll -parallel none
