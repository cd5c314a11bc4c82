#!/bin/sh
# Builds the native libraries (cmake) and every assembly (dotnet, Release) into bin/; with "test" it then runs all tests.
set -e
cd "$(dirname "$0")"
cmake -S . -B obj/native -DCMAKE_BUILD_TYPE=Release > /dev/null
cmake --build obj/native -j 2
dotnet build ELROTIA.slnx -c Release -nologo -v q
if [ "$1" = "test" ]; then
  # the console runner runs from bin/, where the program finds its plugins and configuration
  (cd bin && MONO_IOMAP=all timeout 2400 xvfb-run -a mono xunit.console.exe ELROTIA.Tests.dll -noshadow)
fi
