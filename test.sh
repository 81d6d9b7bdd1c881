#!/usr/bin/env bash
# Builds the solution and runs every test (the stand-ins the tests need start inside them).
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
web="$root/src/Galsavel/Milefen/UI/WebAdmin"
bash "$root/stubs/AzureAd/cert.sh" >/dev/null
[ -d "$web/node_modules/azurite" ] || (cd "$web" && npm install --no-audit --no-fund)
SSL_CERT_FILE="$root/.certs/ca-bundle.crt" dotnet test "$root/Milefen.sln" -nologo "$@"
