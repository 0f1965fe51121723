#!/usr/bin/env bash
# Starts an FTP server (Debian's vsftpd) on 127.0.0.1:21 for the FTP tests of 006 priviVel,
# installing it when missing. Safe to run again. Login: ZALVITOR_FTP_USER / ZALVITOR_FTP_PASSWORD
# (default zalvitorftp / zalvitorftp), a local account without a shell, its files under
# /srv/zalvitor-ftp (the root of its FTP session).
set -euo pipefail
FTPUSER=${ZALVITOR_FTP_USER:-zalvitorftp}
FTPPASS=${ZALVITOR_FTP_PASSWORD:-zalvitorftp}
FTPROOT=/srv/zalvitor-ftp
CONF=/etc/vsftpd-zalvitor.conf

as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }

if [ ! -x /usr/sbin/vsftpd ]; then
  as_root apt-get update -qq
  as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -qq vsftpd >/dev/null
fi

if ! id "$FTPUSER" >/dev/null 2>&1; then
  as_root useradd -M -d "$FTPROOT" -s /usr/sbin/nologin "$FTPUSER"
fi
echo "$FTPUSER:$FTPPASS" | as_root chpasswd
as_root mkdir -p "$FTPROOT" /var/run/vsftpd/empty
as_root chown "$FTPUSER" "$FTPROOT"

# own PAM service: password check only (Debian's vsftpd service also wants a login shell)
printf 'auth required pam_unix.so\naccount required pam_unix.so\nsession required pam_unix.so\n' | as_root tee /etc/pam.d/vsftpd-zalvitor >/dev/null

as_root tee "$CONF" >/dev/null <<EOF
listen=YES
listen_ipv6=NO
listen_address=127.0.0.1
listen_port=21
background=YES
anonymous_enable=NO
local_enable=YES
write_enable=YES
local_umask=022
chroot_local_user=YES
allow_writeable_chroot=YES
local_root=$FTPROOT
pam_service_name=vsftpd-zalvitor
secure_chroot_dir=/var/run/vsftpd/empty
pasv_enable=YES
pasv_address=127.0.0.1
pasv_min_port=40000
pasv_max_port=40100
seccomp_sandbox=NO
isolate=NO
isolate_network=NO
EOF

if ! (exec 3<>/dev/tcp/127.0.0.1/21) 2>/dev/null; then
  as_root /usr/sbin/vsftpd "$CONF"
  for _ in $(seq 1 20); do
    (exec 3<>/dev/tcp/127.0.0.1/21) 2>/dev/null && break
    sleep 0.25
  done
fi
(exec 3<>/dev/tcp/127.0.0.1/21) 2>/dev/null || { echo "vsftpd did not start on 127.0.0.1:21" >&2; exit 1; }
