#!/bin/sh
# Stand-in for the hosts the installer needs on Linux/Mono: registers a U8 server install (folder $1,
# default /opt/U8SOFT) and the .NET Framework that Mono provides (4.8, Release 528040) in Mono's
# registry, and puts the msiexec, iisreset and appcmd stand-ins on the PATH. Needs root.
set -e
U8="${1:-/opt/U8SOFT}"
HERE="$(cd "$(dirname "$0")" && pwd)"
mkdir -p "$U8"
bash "$HERE/../registry/set" 'SOFTWARE\Selsaro\WF\V8.700\Install\CurrentInstPath' "$U8"
bash "$HERE/../registry/set" 'SOFTWARE\Selsaro\WF\V8.700\Install\Installed\AppServer' ''
NDP="/etc/mono/registry/LocalMachine/software/microsoft/net framework setup/ndp/v4/full"
mkdir -p "$NDP"
printf '<values>\n<value name="Release"\ntype="int">528040</value>\n</values>\n' > "$NDP/values.xml"
for f in msiexec iisreset appcmd; do chmod +x "$HERE/$f"; ln -sf "$HERE/$f" "/usr/local/bin/$f"; done
echo "U8 registered at $U8; msiexec, iisreset and appcmd stand-ins are on the PATH"
