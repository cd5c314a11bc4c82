#!/bin/sh
# Builds the native libraries (cmake) and every assembly (dotnet, Release) into bin/; with "test" it then runs all tests.
set -e
cd "$(dirname "$0")"
cmake -S . -B obj/native -DCMAKE_BUILD_TYPE=Release > /dev/null
cmake --build obj/native -j 2
dotnet build ELROTIA.slnx -c Release -nologo -v q
if [ "$1" = "test" ]; then
  # the console runner runs from bin/, where the program finds its plugins and configuration. Mono can abort in
  # libgdiplus while it finalizes fonts at exit, after the results are written, and then hang in its crash report:
  # the written results decide, and a runner still there a minute after writing them is stopped (timeout runs it,
  # with xvfb-run, Xvfb and mono, in a process group of its own, numbered by its process id).
  cd bin
  rm -f results.xml
  MONO_IOMAP=all timeout 2400 xvfb-run -a mono xunit.console.exe ELROTIA.Tests.dll -noshadow -xml results.xml &
  runner=$!
  while kill -0 $runner 2>/dev/null && ! grep -qs '</assemblies>' results.xml; do sleep 5; done
  for i in $(seq 12); do kill -0 $runner 2>/dev/null && sleep 5; done
  kill -9 -$runner 2>/dev/null || true
  grep -q '<assembly [^>]*total="[1-9][0-9]*"[^>]* failed="0"[^>]* errors="0"' results.xml
fi
