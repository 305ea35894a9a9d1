#!/bin/bash
# Builds everything and runs the xunit tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build logiVis.slnx -nologo -v q
RUNNER="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# A home of its own: Mono's file dialog (DesignerTests) opens in the folder that the user's last one used.
HOME="$(mktemp -d)" xvfb-run -a mono "$RUNNER" tests/bin/Debug/logiVis.Tests.dll -parallel none "$@"
