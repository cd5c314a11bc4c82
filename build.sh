#!/bin/sh
# Builds the native libraries (cmake) and every assembly (dotnet, Release) into bin/; with "test" it then runs all tests.
set -e
cd "$(dirname "$0")"
cmake -S . -B obj/native -DCMAKE_BUILD_TYPE=Release > /dev/null
cmake --build obj/native -j 2
dotnet build ELROTIA.slnx -c Release -nologo -v q
if [ "$1" = "test" ]; then
  MONO_IOMAP=all xvfb-run -a dotnet test tests/ELROTIA.Tests/ELROTIA.Tests.csproj -c Release --no-build
fi
