#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, PostgreSQL), starts from a freshly created database and the FTP, IMAP and
# SMTP servers on 127.0.0.1 (vsftpd, dovecot, postfix), builds the solution and runs the tests under Mono.
# Prints the totals as "N passed, N failed"; exits non-zero on any failure.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb >/dev/null
fi
if ! fc-list 2>/dev/null | grep -qi tahoma; then
  # The desktop's start-up wants the Tahoma font: Debian's fonts-wine has it, outside fontconfig's folders.
  [ -d /usr/share/wine/fonts ] || { apt-get update -qq; DEBIAN_FRONTEND=noninteractive apt-get install -y -qq fonts-wine fontconfig >/dev/null; }
  printf '<?xml version="1.0"?>\n<fontconfig><dir>/usr/share/wine/fonts</dir></fontconfig>\n' > /etc/fonts/conf.d/50-zalvitor-wine-fonts.conf
  fc-cache -f >/dev/null
fi
[ -f database/start.sh ] && bash database/start.sh --reset
[ -f tests/priviVel/ftp-start.sh ] && bash tests/priviVel/ftp-start.sh
[ -f tests/ixsaZoMail/mail-start.sh ] && bash tests/ixsaZoMail/mail-start.sh
export MONO_IOMAP=all
# the Dutch culture the code assumes (decimal comma, Dutch dates): Mono takes it from LANG
export LANG=nl_NL.UTF-8
export ALSA_CONFIG_PATH="$PWD/tests/asound.conf"
dotnet build zalvitor.slnx -v q -nologo -clp:ErrorsOnly
runner=$(find ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48 -name xunit.console.exe | head -1)
set +e
xvfb-run -a mono "$runner" tests/bin/Debug/zalvitor.Tests.dll -noshadow -xml tests/bin/results.xml "$@" | tee tests/bin/results.txt
rc=${PIPESTATUS[0]}
set -e
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("tests/bin/results.xml").getroot().find("assembly")
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors'))} failed, {a.get('skipped')} skipped")
PY
exit $rc
