#!/bin/sh
# STAND-IN: the updater program (..\Torlafen Updater\TorlafenUpdater.exe, another program), not the
# real one. It answers a check with the exit code it reads from TORLAFEN_UPDATER_ANSWER: 1 no
# updates, 2 updates found (default 1), and appends its arguments to TORLAFEN_UPDATER_LOG if set.
[ -n "$TORLAFEN_UPDATER_LOG" ] && echo "$*" >> "$TORLAFEN_UPDATER_LOG"
exit "${TORLAFEN_UPDATER_ANSWER:-1}"
