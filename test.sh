#!/usr/bin/env bash
# Builds the whole solution and runs the tests (xunit, net48, under Mono).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Enterprise.sln -nologo -v q
dotnet test tests/Enterprise.Tests/Enterprise.Tests.csproj --no-build -nologo
