#!/usr/bin/env bash
# Starts the service with ./start.sh, then runs the tests in tests/ against it.
set -euo pipefail
cd "$(dirname "$0")"
./start.sh
dotnet test tests
