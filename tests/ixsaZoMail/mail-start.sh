#!/usr/bin/env bash
# Starts an IMAP server (Debian's dovecot-imapd) on 127.0.0.1:143 and an SMTP server (Debian's postfix)
# on 127.0.0.1:25 for the mail tests of 008 elmeVik and 012 ixsaZo, installing them when missing. Safe to
# run again. Each runs as its own instance (config under /etc/dovecot-zalvitor and /etc/postfix-zalvitor),
# not touching Debian's dovecot or postfix configuration. Mailboxes (Maildir, with Sent, Drafts, Junk and
# Trash) under /srv/zalvitor-mail, owned by the account zalvitormail (no shell). Login:
# ZALVITOR_IMAP_USER / ZALVITOR_IMAP_PASSWORD (default bureau@zalvitor.test / zalvitormail), plain text,
# no TLS, for IMAP and SMTP (AUTH PLAIN/LOGIN, checked by dovecot). Postfix delivers only to that
# mailbox (also to its address with a +extension), into its Maildir: another address of its domain
# gets 550, another domain is not relayed.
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
if [ ! -x /usr/sbin/postfix ]; then
  # "No configuration": Debian's own postfix instance stays unconfigured and stopped.
  echo 'postfix postfix/main_mailer_type select No configuration' | as_root debconf-set-selections
  as_root apt-get update -qq
  as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postfix >/dev/null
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
service auth {
  unix_listener auth-postfix {
    mode = 0660
    user = postfix
  }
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

# postfix: its own instance, delivering to the IMAP user's Maildir, logins checked by dovecot
PFDIR=/etc/postfix-zalvitor
DOMAIN=${MAILUSER#*@}
as_root mkdir -p "$PFDIR" /var/spool/postfix-zalvitor /var/lib/postfix-zalvitor
as_root chown postfix: /var/lib/postfix-zalvitor
printf '%s %s/Maildir/\n' "$MAILUSER" "$MAILUSER" | as_root tee "$PFDIR/mailboxes" >/dev/null
as_root tee "$PFDIR/main.cf" >/dev/null <<EOF
compatibility_level = 3.6
queue_directory = /var/spool/postfix-zalvitor
data_directory = /var/lib/postfix-zalvitor
maillog_file = /var/log/postfix-zalvitor.log
myhostname = localhost.$DOMAIN
inet_interfaces = 127.0.0.1
inet_protocols = ipv4
mydestination =
alias_maps =
alias_database =
recipient_delimiter = +
virtual_mailbox_domains = $DOMAIN
virtual_mailbox_maps = texthash:$PFDIR/mailboxes
virtual_mailbox_base = $MAILROOT
virtual_uid_maps = static:$MAILUID
virtual_gid_maps = static:$MAILGID
smtpd_relay_restrictions = reject_unauth_destination
smtpd_sasl_auth_enable = yes
smtpd_sasl_type = dovecot
smtpd_sasl_path = /run/dovecot-zalvitor/auth-postfix
EOF
as_root tee "$PFDIR/master.cf" >/dev/null <<EOF
smtp      inet  n       -       n       -       -       smtpd
pickup    unix  n       -       n       60      1       pickup
cleanup   unix  n       -       n       -       0       cleanup
qmgr      unix  n       -       n       300     1       qmgr
rewrite   unix  -       -       n       -       -       trivial-rewrite
bounce    unix  -       -       n       -       0       bounce
defer     unix  -       -       n       -       0       bounce
trace     unix  -       -       n       -       0       bounce
verify    unix  -       -       n       -       1       verify
flush     unix  n       -       n       1000?   0       flush
proxymap  unix  -       -       n       -       -       proxymap
smtp      unix  -       -       n       -       -       smtp
showq     unix  n       -       n       -       -       showq
error     unix  -       -       n       -       -       error
retry     unix  -       -       n       -       -       error
discard   unix  -       -       n       -       -       discard
virtual   unix  -       n       n       -       -       virtual
anvil     unix  -       -       n       -       1       anvil
scache    unix  -       -       n       -       1       scache
postlog   unix-dgram n  -       n       -       1       postlogd
EOF
if as_root postfix -c "$PFDIR" status >/dev/null 2>&1; then
  as_root postfix -c "$PFDIR" reload >/dev/null 2>&1
else
  as_root postfix -c "$PFDIR" start >/dev/null 2>&1
  for _ in $(seq 1 20); do
    (exec 3<>/dev/tcp/127.0.0.1/25) 2>/dev/null && break
    sleep 0.25
  done
fi
(exec 3<>/dev/tcp/127.0.0.1/25) 2>/dev/null || { echo "postfix did not start on 127.0.0.1:25" >&2; exit 1; }
