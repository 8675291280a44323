#!/usr/bin/env bash
# Builds the example and the stand-ins, then shows the dialog named by $1 on $DISPLAY, with the
# caller's fields from the further arguments (see README). For UserInfo the UploadDoc stand-in
# runs meanwhile on http://127.0.0.1:8080/, knowing TEAM\alice with password secret, level 3.
set -e
cd "$(dirname "$0")/.."
make -s -C stubs
dotnet build example -nologo -v q -o example/bin/run
if [ "$1" = UserInfo ]; then
    dotnet build stubs/UploadDocService -nologo -v q -o stubs/UploadDocService/bin/run
    mono stubs/UploadDocService/bin/run/UploadDocService.exe http://127.0.0.1:8080/ 'TEAM\alice:secret:3' &
    trap "kill $!" EXIT
fi
MONO_IOMAP=all mono example/bin/run/Example.exe "$@"
