#!/usr/bin/env bash
# Starts an IMAP server (Debian's dovecot-imapd) on 127.0.0.1:143 for the mail tests of 012 ixsaZo,
# installing it when missing. Safe to run again. It runs as its own instance (config under
# /etc/dovecot-zalvitor), not touching Debian's dovecot configuration. Mailboxes (Maildir, with
# Sent, Drafts, Junk and Trash) under /srv/zalvitor-mail, owned by the account zalvitormail
# (no shell). Login: ZALVITOR_IMAP_USER / ZALVITOR_IMAP_PASSWORD (default
# bureau@zalvitor.test / zalvitormail), plain text, no TLS. The SMTP server is the tests' own
# (tests/ixsaZoMail/SmtpEndpoint.cs), started by the test on 127.0.0.1.
set -euo pipefail
MAILUSER=${ZALVITOR_IMAP_USER:-bureau@zalvitor.test}
MAILPASS=${ZALVITOR_IMAP_PASSWORD:-zalvitormail}
MAILROOT=/srv/zalvitor-mail
CONFDIR=/etc/dovecot-zalvitor
PORT=143

as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }

if [ ! -x /usr/sbin/dovecot ] || [ ! -x /usr/lib/dovecot/imap ]; then
  as_root apt-get update -qq
  as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -qq dovecot-imapd >/dev/null
fi

if ! id zalvitormail >/dev/null 2>&1; then
  as_root useradd -M -d "$MAILROOT" -s /usr/sbin/nologin zalvitormail
fi
as_root mkdir -p "$MAILROOT" "$CONFDIR" /run/dovecot-zalvitor
as_root chown zalvitormail: "$MAILROOT"

printf '%s:{PLAIN}%s\n' "$MAILUSER" "$MAILPASS" | as_root tee "$CONFDIR/users" >/dev/null
as_root chown root:dovecot "$CONFDIR/users"
as_root chmod 640 "$CONFDIR/users"

MAILUID=$(id -u zalvitormail)
MAILGID=$(id -g zalvitormail)
as_root tee "$CONFDIR/dovecot.conf" >/dev/null <<EOF
instance_name = dovecot-zalvitor
base_dir = /run/dovecot-zalvitor
state_dir = /var/lib/dovecot-zalvitor
protocols = imap
listen = 127.0.0.1
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
log_path = /var/log/dovecot-zalvitor.log
first_valid_uid = $MAILUID
last_valid_uid = $MAILUID
mail_location = maildir:$MAILROOT/%u/Maildir
passdb {
  driver = passwd-file
  args = scheme=PLAIN username_format=%u $CONFDIR/users
}
userdb {
  driver = static
  args = uid=$MAILUID gid=$MAILGID home=$MAILROOT/%u
}
service imap-login {
  inet_listener imap {
    address = 127.0.0.1
    port = $PORT
  }
  inet_listener imaps {
    port = 0
  }
}
namespace inbox {
  inbox = yes
  separator = /
  mailbox Sent {
    special_use = \Sent
    auto = subscribe
  }
  mailbox Drafts {
    special_use = \Drafts
    auto = subscribe
  }
  mailbox Junk {
    special_use = \Junk
    auto = subscribe
  }
  mailbox Trash {
    special_use = \Trash
    auto = subscribe
  }
}
EOF
as_root mkdir -p /var/lib/dovecot-zalvitor

if (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; then
  as_root doveadm -c "$CONFDIR/dovecot.conf" reload >/dev/null 2>&1 || true
else
  as_root /usr/sbin/dovecot -c "$CONFDIR/dovecot.conf"
  for _ in $(seq 1 20); do
    (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null && break
    sleep 0.25
  done
fi
(exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null || { echo "dovecot did not start on 127.0.0.1:$PORT" >&2; exit 1; }
