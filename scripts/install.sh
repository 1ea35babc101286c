#!/usr/bin/env bash
# Installs what the site needs (Debian, npm and NuGet packages) and builds it into src/bin.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"

debs="mono-fastcgi-server4 nginx libmono-microsoft-web-infrastructure1.0-cil libgdiplus sqlite3 python3-aiosmtpd"
if ! dpkg -s $debs >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $debs
fi

npm install --no-audit --no-fund --loglevel=error
mkdir -p src/Scripts/Core
cp node_modules/jquery/dist/jquery.min.js src/Scripts/Core/jquery.js
cp node_modules/datatables.net/js/jquery.dataTables.min.js src/Areas/Admin/Scripts/themes/js/jquery.dataTables.js

flock /tmp/miretec-build.lock dotnet build src/MireTec.csproj -nologo -v quiet
