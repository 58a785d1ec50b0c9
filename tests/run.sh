#!/usr/bin/env bash
# Streams the simulator's readings to the stand-in event hub and checks what arrived there.
cd "$(dirname "$0")/.."
dotnet build -v q src && dotnet build -v q stubs/EventHub || exit 1
logs=$(mktemp -d)
trap 'kill $hub 2>/dev/null; rm -rf "$logs"' EXIT
simulate() {
    timeout 8 dotnet src/bin/Debug/net10.0/GarneDex.dll \
        "Endpoint=amqp://localhost:5672/;SharedAccessKeyName=SendRule;SharedAccessKey=secret" > "$logs/$1"
}
passed=0 failed=0
check() {
    if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $1"; fi
}

dotnet stubs/EventHub/bin/Debug/net10.0/EventHub.dll amqp://SendRule:secret@localhost:5672 eventhub-norrazo \
    > "$logs/hub" & hub=$!
for i in $(seq 60); do grep -q listening "$logs/hub" && break; sleep 0.5; done
simulate sent
kill $hub; wait $hub
sed -n 's/.* > Sending message: //p' "$logs/sent" > "$logs/readings"
check "every reading sent arrives at the hub" \
    'diff "$logs/readings" <(tail -n +2 "$logs/hub") && grep -q "\"Id\":\"1\"" "$logs/hub" && grep -q "\"Id\":\"2\"" "$logs/hub"'
check "readings keep their rules" '[ -s "$logs/readings" ] && ! grep -Ev "^\{\"Id\":\"[0-9]+\",\"Machine_Id\":\"[12]\",\"Component_Name\":\"(Bearing Temperature\",\"Component_Type\":\"LM-35 : Temperature|Pipe Line Pressure\",\"Component_Type\":\"SW-420 : Pressure)\",\"Component_Value\":\"([23][0-9](\.[0-9]+)?|40)\"\}$" "$logs/readings"'

simulate unsent
check "a failed send is reported and the next reading still goes out" \
    'grep -A1 "Exception:" "$logs/unsent" | grep -q "Sending message: {\"Id\":\"2\""'

echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
