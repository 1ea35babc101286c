#!/usr/bin/env bash
# Installs and builds everything, then runs all tests against a copy of the site that the
# tests start themselves.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
"$root/scripts/install.sh"
cd "$root"
python3 -m pytest -q tests "$@"
