#!/usr/bin/env bash
# Stand-in for the HTTPS certificate of Azure AD / the directory / Power BI: a self-signed
# certificate for "localhost" used by the sign-in stand-in (stubs/AzureAd), and a CA bundle
# (system roots + that certificate) for SSL_CERT_FILE, so the web app's HttpClient and ADAL trust it.
# Idempotent: writes into <repo>/.certs/ only what is missing.
set -euo pipefail
root="$(cd "$(dirname "${BASH_SOURCE[0]}")/../.." && pwd)"
dir="$root/.certs"
mkdir -p "$dir"
if [ ! -s "$dir/localhost.crt" ] || [ ! -s "$dir/localhost.key" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 \
    -keyout "$dir/localhost.key" -out "$dir/localhost.crt" -subj "/CN=localhost" \
    -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
    -addext "basicConstraints=critical,CA:FALSE" \
    -addext "keyUsage=critical,digitalSignature,keyEncipherment" \
    -addext "extendedKeyUsage=serverAuth" 2>/dev/null
  rm -f "$dir/localhost.pfx" "$dir/ca-bundle.crt"
fi
if [ ! -s "$dir/localhost.pfx" ]; then
  openssl pkcs12 -export -out "$dir/localhost.pfx" -inkey "$dir/localhost.key" -in "$dir/localhost.crt" -passout pass:
fi
if [ ! -s "$dir/ca-bundle.crt" ]; then
  cat /etc/ssl/certs/ca-certificates.crt "$dir/localhost.crt" > "$dir/ca-bundle.crt"
fi
echo "$dir/ca-bundle.crt"
