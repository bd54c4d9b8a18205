#!/usr/bin/env bash
# Stand-in for the installers of the ODMS products, for running PatchInstaller under Mono (run as
# root, so that HKLM is Mono's machine registry).
#   install-product.sh DM|TM|EXP|LM|RS VERSION DIR [FILE...]
#     writes the app's Install key (Path = DIR, Version = VERSION) into the registry and lays DIR:
#     the stand-in executable (standin_app.c) for DM, TM and EXP, and "original FILE" in each FILE.
#   install-product.sh PATCH VERSION DIR N
#     an installed patch store at DIR, with patch N for target VERSION: DIR/VERSION/N/PatchInstaller.exe.
set -euo pipefail
app=$1 version=$2 dir=$3
shift 3
case $app in
    DM) key='SOFTWARE\MINOZA\ODMSR6\Dictation Module\Install' exe=ODMSDM.exe ;;
    TM) key='SOFTWARE\MINOZA\ODMSR6\Transcription Module\Install' exe=ODMSTM.exe ;;
    EXP) key='SOFTWARE\MINOZA\ODMSExpress\Install' exe=ODMSExp.exe ;;
    LM) key='SOFTWARE\MINOZA\ODMSR6\License Manager\Install' exe='' ;;
    RS) key='SOFTWARE\MINOZA\ODMSR6\Repository Service\Install' exe='' ;;
    PATCH) key='SOFTWARE\MINOZA\ODMSR6\Patch\Install' exe="$version/${1:?patch number}/PatchInstaller.exe"; shift ;;
    *) echo "usage: $0 DM|TM|EXP|LM|RS VERSION DIR [FILE...] | PATCH VERSION DIR N" >&2; exit 2 ;;
esac
mkdir -p "$dir"
if [ -n "$exe" ]; then
    mkdir -p "$(dirname "$dir/$exe")"
    cc -o "$dir/$exe" "$(dirname "$0")/standin_app.c"
fi
for file in "$@"; do
    echo "original $file" > "$dir/$file"
done
csharp -e "using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"$key\")) { key.SetValue(\"Path\", @\"$dir\"); key.SetValue(\"Version\", \"$version\"); }"
echo "installed $app $version in $dir"
