#!/usr/bin/env bash
# Stand-in for the Windows machine the plug-in expects: builds the solution, puts the product's exe and installer
# stand-ins where Mono looks for the code's C:\Program Files paths, sets the registry key (under a MONO_REGISTRY_PATH
# of its own) and the option files as the product's installer leaves them, starts the update service stand-in
# (reached through http_proxy), runs the command given to it with those settings, then stops and removes what it made.
# WC_PLATFORM picks the update platform (prod, the default, or beta).
# Usage: stubs/machine.sh COMMAND [ARGS...]
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root" -nologo -v q --disable-build-servers >&2
run=$(mktemp -d)

# The names the first commit's code reads, taken from it; ProgramFiles(x86) is set, as on 64-bit Windows.
literal() { sed -n "s/.*$1.*@\"\([^\"]*\)\".*/\1/p" "$root/src/wchealthmon/$2" | sed 's/{0}/ (x86)/'; }
unix() { local p=${1#C:}; echo "${p//\\//}"; }
exe=$(literal 'string WcExe ' WcHealthMonitor.cs)
installer=$(literal 'string WcInstallerExe ' WcHealthMonitor.cs)
key=$(literal 'ApplicationMainDataKey64 =' WcUtils.cs)
options="/usr/share/$(literal 'AppCommonOptionsFolder ' WcUtils.cs)"
runtime=$(unix "${exe%.exe}")
links=("$PWD" "$root/tests/wchealthmon.Tests/bin/Debug/net48")

stop() {
	[ -z "$server" ] || kill "$server" 2>/dev/null || true
	for d in "${links[@]}"; do rm -f "$d/C:" "$d/$exe" "$d/$installer"; done
	rm -rf "$run" "$options" "/$(unix "$exe" | cut -d/ -f2)"
}
trap stop EXIT

# The stand-ins, and a copy of mono's binary named after the exe (stubs/ProductExe re-executes through it).
mkdir -p "$(dirname "$(unix "$exe")")"
install -m 755 "$root/stubs/ProductExe/bin/Debug/net48/ProductExe.exe" "$(unix "$exe")"
install -m 755 "$root/stubs/Installer/bin/Debug/net48/Installer.exe" "$(unix "$installer")"
install -m 755 "$(readlink -f "$(command -v mono)")" "$runtime"
for d in "${links[@]}"; do
	[ -d "$d" ] || continue
	ln -sfn / "$d/C:"
	ln -sf "$(unix "$exe")" "$d/$exe"
	ln -sf "$(unix "$installer")" "$d/$installer"
done

# Registry: Mono keeps HKLM under MONO_REGISTRY_PATH, a folder a key with its values in values.xml.
export MONO_REGISTRY_PATH=$run/registry
keydir=$MONO_REGISTRY_PATH/LocalMachine/$(unix "$key" | tr '[:upper:]' '[:lower:]')
mkdir -p "$keydir"
cat > "$keydir/values.xml" <<XML
<values>
<value name="Installed" type="int">1</value>
<value name="MachineID" type="string">8f3c2a71-5d4e-4b1a-9c0f-2e6d7b8a9c10</value>
</values>
XML

mkdir -p "$options"
echo '{"install_id":"inst-20261213-0042"}' > "$options/Statistics.txt"
echo '{"partner":"partner-17","campaign":"campaign-spring"}' > "$options/partner.txt"
echo "{\"platform\":\"${WC_PLATFORM:-prod}\"}" > "$options/UpdateServer.txt"

python3 "$root/stubs/UpdateService/server.py" "$(unix "$installer")" "$run/port" 2>"$run/server.log" &
server=$!
for _ in $(seq 50); do [ -s "$run/port" ] && break; sleep 0.1; done

export PROCESSOR_ARCHITECTURE=AMD64 http_proxy=http://127.0.0.1:$(cat "$run/port") WC_EXE=$exe WC_KEY=$key
status=0
env "ProgramFiles(x86)=C:\\Program Files (x86)" python3 "$root/stubs/reaper.py" "$runtime" "$@" || status=$?
exit $status
