#!/usr/bin/env bash
# Starts TellaRia on this machine: installs what it needs and starts MariaDB (.ci/setup), builds the
# program if needed (with the stand-ins under stubs/), points the program's database settings at the
# local MariaDB, and runs it with Mono on the user's display, under Xvfb where there is none.
set -e
cd "$(dirname "$0")"
bash .ci/setup
mysql -e "CREATE DATABASE IF NOT EXISTS tellaria"
dotnet build -nologo -v q 002_RennoMexTellaRia/RennoMex.TellaRia.csproj
cd 002_RennoMexTellaRia/bin/Debug
export MONO_IOMAP=all
# The stand-in bus (stubs/BusDriver) holds the devices listed here: a CAM and an APLUS, whose
# logger files its FTP server (python3-pyftpdlib, port 2121) serves from a folder of this machine.
[ -f BusDevices.txt ] || printf '1 3 1001\n2 4 2002 127.0.0.1:2121\n' > BusDevices.txt
aplus="/usr/share/Example Instruments/TellaRia/AplusFtp"
mkdir -p "$aplus"
if ! (exec 3<>/dev/tcp/127.0.0.1/2121) 2>/dev/null; then
  nohup /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -d "$aplus" >/dev/null 2>&1 &
fi
if [ ! -f dbsettings.exe ] || [ ../../../.ci/dbsettings.cs -nt dbsettings.exe ]; then
  mcs -nologo -out:dbsettings.exe -r:RennoMex.CommonLib.dll -r:RennoMex.Data.dll -r:System.Windows.Forms ../../../.ci/dbsettings.cs
fi
mono dbsettings.exe
if [ -n "$DISPLAY" ]; then
  exec mono RennoMex.TellaRia.exe "$@"
else
  exec xvfb-run -a mono RennoMex.TellaRia.exe "$@"
fi
