#!/bin/bash
# Builds both programs and their test projects, runs both test assemblies with the xunit console
# runner under Mono (inside an X display) and ends with one line "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
# The customised-files and save-data folders the code builds under the shared-documents folder ("" under Mono).
mkdir -p "/SOLVIMEX TEC/BCP Setting Tool" "/TOSHIBA TEC/BCP Setting Tool"
passed=0; failed=0
for t in XMLEditor.Tests BCPSettingTool.Tests; do
  [ -f tests/$t/$t.csproj ] || continue
  dotnet build tests/$t/$t.csproj -nologo -v q -c Debug
  out=tests/$t/bin/Debug/net48
  # The runner sits next to the tests, so Application.ExecutablePath (and with it the tool's root
  # folder with xml/ and json/) is the test output folder.
  cp -r ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/. "$out/"
  set +e
  xvfb-run -a mono "$out/xunit.console.exe" "$out/$t.dll" -noshadow -xml "$out/result.xml"
  set -e
  [ -f "$out/result.xml" ] || { failed=$((failed+1)); continue; }
  p=$(grep -o 'passed="[0-9]*"' "$out/result.xml" | head -1 | tr -dc 0-9)
  f=$(grep -o 'failed="[0-9]*"' "$out/result.xml" | head -1 | tr -dc 0-9)
  passed=$((passed+p)); failed=$((failed+f))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
