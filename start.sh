#!/usr/bin/env bash
# Builds the solution and starts, on this machine only: the sign-in stand-in (https://localhost:5443),
# the backend stand-in (http://127.0.0.1:5100), Azurite (blob 10000, table 10002) and the web site
# (http://localhost:5000). Ctrl-C stops all four.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
web="$root/src/Galsavel/Milefen/UI/WebAdmin"

bash "$root/stubs/AzureAd/cert.sh"
[ -d "$web/node_modules/azurite" ] || (cd "$web" && npm install --no-audit --no-fund)
dotnet build "$root/Milefen.sln" -nologo -v q

pids=()
trap 'kill "${pids[@]}" 2>/dev/null; wait 2>/dev/null' EXIT INT TERM

mkdir -p "$root/azurite-data"
"$web/node_modules/.bin/azurite" --silent --location "$root/azurite-data" \
  --blobHost 127.0.0.1 --queueHost 127.0.0.1 --tableHost 127.0.0.1 --skipApiVersionCheck --disableTelemetry &
pids+=($!)
(cd "$root/stubs/AzureAd" && dotnet run --no-build -- --urls https://localhost:5443) &
pids+=($!)
(cd "$root/stubs/Backend" && dotnet run --no-build -- --urls http://127.0.0.1:5100) &
pids+=($!)
(cd "$web" && SSL_CERT_FILE="$root/.certs/ca-bundle.crt" ASPNETCORE_ENVIRONMENT=Development \
  dotnet run --no-build --no-launch-profile -- --urls http://localhost:5000) &
pids+=($!)

echo "Milefen: http://localhost:5000 (Ctrl-C stops it)"
wait
