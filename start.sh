#!/usr/bin/env bash
# Starts TellaRia on this machine: installs what it needs and starts MariaDB (.ci/setup), builds the
# program if needed (with the stand-ins under stubs/), points the program's database settings at the
# local MariaDB, and runs it with Mono on the user's display, under Xvfb where there is none.
set -e
cd "$(dirname "$0")"
bash .ci/setup
dotnet build -nologo -v q 002_RennoMexTellaRia/RennoMex.TellaRia.csproj
cd 002_RennoMexTellaRia/bin/Debug
export MONO_IOMAP=all
if [ ! -f dbsettings.exe ] || [ ../../../.ci/dbsettings.cs -nt dbsettings.exe ]; then
  mcs -nologo -out:dbsettings.exe -r:RennoMex.CommonLib.dll -r:RennoMex.Data.dll -r:System.Windows.Forms ../../../.ci/dbsettings.cs
fi
mono dbsettings.exe
if [ -n "$DISPLAY" ]; then
  exec mono RennoMex.TellaRia.exe "$@"
else
  exec xvfb-run -a mono RennoMex.TellaRia.exe "$@"
fi
