#!/bin/sh
# Stand-in for the mail server that SendErrors sends to (smtp.emailsrvr.com:587, which ./start.sh points
# at this machine in /etc/hosts): Python's smtpd DebuggingServer on 127.0.0.1:587, without
# authentication, appending each message it receives to stubs/mail.log.
cd "$(dirname "$0")"
exec /usr/bin/python3 -u -W ignore::DeprecationWarning -m smtpd -n -c DebuggingServer 127.0.0.1:587 >> mail.log 2>&1
