#!/usr/bin/env bash
# Builds the client, the back end's library and service, the SQL Server stand-in and the tests.
set -euo pipefail
cd "$(dirname "$0")"
for project in 002_WebCore/src/WebCore.csproj 002_WebCore/Service/Service.csproj 001_CallScript/src/CallScript.csproj \
               stubs/SqlServer/SqlServer.csproj tests/CallScript.Tests/CallScript.Tests.csproj; do
    [ -f "$project" ] || continue
    dotnet build "$project" -nologo -v q
done
