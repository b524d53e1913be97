#!/bin/bash
# Builds the solution and runs every test. Starts what the tests need first: MariaDB with
# db/schema.sql and a database user, and an sshd on 127.0.0.1 standing in for head office.
set -e
cd "$(dirname "$0")/.."
service mariadb start > /dev/null
mysql < db/schema.sql
mysql -e "CREATE USER IF NOT EXISTS 'evnedor'@'localhost' IDENTIFIED BY 'evnedor';
          GRANT ALL ON evnedor.* TO 'evnedor'@'localhost';"

ssh_dir=$(mktemp -d)
ssh-keygen -q -t ed25519 -N '' -f "$ssh_dir/host_key"
ssh-keygen -q -t ed25519 -N '' -f "$ssh_dir/client_key"
cat > "$ssh_dir/sshd_config" <<CONF
ListenAddress 127.0.0.1
Port 2222
HostKey $ssh_dir/host_key
AuthorizedKeysFile $ssh_dir/client_key.pub
PasswordAuthentication no
KbdInteractiveAuthentication no
PermitRootLogin prohibit-password
StrictModes no
PidFile $ssh_dir/sshd.pid
CONF
mkdir -p /run/sshd
/usr/sbin/sshd -f "$ssh_dir/sshd_config"
trap 'kill $(cat "$ssh_dir/sshd.pid") 2> /dev/null; rm -rf "$ssh_dir"' EXIT

export EVNEDOR_SSH_PORT=2222 EVNEDOR_SSH_KEY="$ssh_dir/client_key"
xvfb-run -a dotnet test Evnedor.Sync.Client.slnx "$@"
