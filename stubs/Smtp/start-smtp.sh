#!/usr/bin/env bash
# Stand-in for the depot's mail server: Debian's python3-aiosmtpd listens for SMTP on
# 127.0.0.1:2525 and keeps every message it receives as a file in the Maildir
# /var/tmp/zenberio-mail (new/). Point the Emails row's SmtpServer/SmtpPort at it. Idempotent.
set -euo pipefail
DIR=/var/tmp/zenberio-mail
up() { (exec 3<>/dev/tcp/127.0.0.1/2525) 2>/dev/null; }
if up; then echo "start-smtp: already running on 127.0.0.1:2525"; exit 0; fi
setsid /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$DIR" \
    </dev/null >/var/tmp/zenberio-smtp.log 2>&1 &
for _ in $(seq 1 40); do
    if up; then echo "start-smtp: ready on 127.0.0.1:2525, mail in $DIR/new"; exit 0; fi
    sleep 0.25
done
echo "start-smtp: server did not come up" >&2; cat /var/tmp/zenberio-smtp.log >&2; exit 1
