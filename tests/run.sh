#!/usr/bin/env bash
# Builds the program, then runs it as a user does: the built program as a process, with lines typed
# on its standard input. Ends with 'N passed, N failed' and fails when a test fails.
cd "$(dirname "$0")/.." || exit 1
dotnet build src -nologo -v quiet || exit 1
app=src/bin/Debug/net10.0/VibeManApp
passed=0
failed=0

check() {
    if [ "$2" = "$3" ]; then
        passed=$((passed + 1))
    else
        failed=$((failed + 1))
        printf 'FAIL: %s\n got: %s\nwant: %s\n' "$1" "$2" "$3"
    fi
}

# No port passes the probe: the program ends by itself although its input stays open.
check "no device" "$(timeout 20 "$app" < <(sleep 30); echo "exit $?")" "exit 0"

# With the device: it is found, exactly '9' makes it vibrate, and 'end' stops the program.
check "device" "$(printf '9\n\n90\n9\nend\n' | timeout 60 stubs/device.py "$app"; echo "exit $?")" \
    "$(printf 'vibrate\nvibrate\nexit 0')"

# A listed port that denies access (/dev/null, made after the device, so listed first) is skipped.
check "port denied" "$(printf '9\nend\n' | timeout 60 stubs/device.py \
    sh -c 'mkdir -p /sys/class/tty/null/device/tty && exec "$0"' "$app"; echo "exit $?")" \
    "$(printf 'vibrate\nexit 0')"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
