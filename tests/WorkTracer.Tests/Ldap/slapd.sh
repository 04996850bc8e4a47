#!/bin/sh
# Starts Debian's slapd on 127.0.0.1:389 (as root) with the AD schema (msuser.schema and ad.schema beside this
# script) and a directory loaded from an LDIF file, all kept in a folder of its own:
#     slapd.sh FOLDER [LDIF]        (LDIF: directory.ldif beside this script)
# The directory's root is the empty DN, so LDAP://<host> lists its entries from the top. slapd runs in the
# background with its pid in FOLDER/slapd.pid; stop it with  kill "$(cat FOLDER/slapd.pid)".
# Debian's msuser.schema gives sAMAccountName no matching rule, so no filter could find an account by its name as AD
# does: the folder gets a copy that compares it ignoring case, as AD does.
set -e
here=$(cd "$(dirname "$0")" && pwd)
dir=$(mkdir -p "$1/db" && cd "$1" && pwd)
ldif=${2:-$here/directory.ldif}
sed "/NAME 'sAMAccountName'/a\\	EQUALITY caseIgnoreMatch" /etc/ldap/schema/msuser.schema > "$dir/msuser.schema"
cat > "$dir/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include /etc/ldap/schema/nis.schema
include $dir/msuser.schema
include $here/ad.schema
pidfile $dir/slapd.pid
modulepath /usr/lib/ldap
moduleload back_mdb
database mdb
suffix ""
rootdn "cn=admin"
rootpw secret
directory $dir/db
access to * by * read
CONF
/usr/sbin/slapadd -q -f "$dir/slapd.conf" -l "$ldif"
/usr/sbin/slapd -f "$dir/slapd.conf" -h ldap://127.0.0.1:389/
# the server writes its pid once it serves
for i in $(seq 100); do [ -s "$dir/slapd.pid" ] && exit 0; sleep 0.1; done
exit 1
