#!/usr/bin/env bash
# Stand-in for steamcmd, Steam's console client: the download service for a game's files, which
# can't be had here. It answers the commands Game Utilities (and the older WPF tool) send it,
#   +force_install_dir <dir> +login anonymous +app_update <appid> [validate] +quit
# (or the same commands typed at its "Steam>" prompt when there is no +quit), prints steamcmd's
# progress and result lines, and really creates the app's install folder: the app's content folder
# with its files, and steamapps/appmanifest_<appid>.acf. Its log goes to logs/ beside it.
#
# Start it as steamcmd would be started:  bash stubs/SteamCmd/steamcmd.sh +force_install_dir /tmp/x +login anonymous +app_update 232330 +quit
# Game Utilities fetches it as an archive from the stand-in server (stubs/UpdateServer, route /steamcmd/).
set -u

here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
mkdir -p "$here/logs"
log="$here/logs/console_log.txt"
chunk=65536

say() {
    printf '%s\n' "$*"
    printf '[%s] %s\n' "$(date '+%Y-%m-%d %H:%M:%S')" "$*" >> "$log"
}

# The apps it can install: content folder, name and size of its one data file (in 64 KB chunks).
app_info() {
    case "$1" in
        232330) echo "cstrike Counter-Strike_Source_Dedicated_Server 12" ;;
        740)    echo "csgo Counter-Strike_Global_Offensive_Dedicated_Server 16" ;;
        4000)   echo "garrysmod Garry's_Mod 8" ;;
        *) return 1 ;;
    esac
}

install_dir=""
logged_in=0
failed=0

progress() {  # state-code state done total
    local percent
    percent=$(awk -v d="$3" -v t="$4" 'BEGIN { printf "%.2f", (t > 0 ? d * 100 / t : 0) }')
    say " Update state ($1) $2, progress: $percent ($3 / $4)"
    sleep 0.01
}

app_update() {  # appid [validate]
    local id="$1" validate="${2:-}" info dir name chunks root manifest data total done
    if [ "$logged_in" -ne 1 ]; then
        say "ERROR! Not logged on."
        failed=1; return
    fi
    if ! info=$(app_info "$id"); then
        say "ERROR! Failed to install app '$id' (No subscription)"
        failed=1; return
    fi
    read -r dir name chunks <<< "$info"
    name="${name//_/ }"
    root="${install_dir:-$here/steamapps/common/$dir}"
    manifest="$root/steamapps/appmanifest_$id.acf"
    data="$root/$dir/${dir}_pak_000.vpk"
    total=$((chunks * chunk))

    # Recorded as fully installed and not asked to validate: only the recorded state is trusted.
    if [ -z "$validate" ] && [ -f "$manifest" ] && grep -q '"StateFlags"[[:space:]]*"4"' "$manifest"; then
        say "Success! App '$id' already up to date."
        return
    fi

    mkdir -p "$root/$dir" "$root/steamapps" || { say "ERROR! Failed to install app '$id' (Disk write failure)"; failed=1; return; }

    # Without a manifest (or with validate) the files already there are checked first, and only
    # what doesn't match is downloaded again.
    done=0
    if [ -f "$data" ]; then
        while [ "$done" -lt "$total" ]; do
            done=$((done + chunk))
            progress 0x5 "verifying install" "$done" "$total"
        done
        [ "$(stat -c %s "$data")" -eq "$total" ] || rm -f "$data"
    fi
    if [ ! -f "$data" ]; then
        : > "$data.partial"
        done=0
        while [ "$done" -lt "$total" ]; do
            head -c "$chunk" /dev/zero >> "$data.partial" || { say "ERROR! Failed to install app '$id' (Disk write failure)"; failed=1; return; }
            done=$((done + chunk))
            progress 0x61 downloading "$done" "$total"
        done
        progress 0x101 committing "$total" "$total"
        mv "$data.partial" "$data"
    fi
    printf '"GameInfo"\n{\n\t"game"\t\t"%s"\n}\n' "$name" > "$root/$dir/gameinfo.txt"
    printf '"AppState"\n{\n\t"appid"\t\t"%s"\n\t"name"\t\t"%s"\n\t"StateFlags"\t\t"4"\n\t"installdir"\t\t"%s"\n\t"SizeOnDisk"\t\t"%s"\n}\n' \
        "$id" "$name" "$dir" "$total" > "$manifest"
    say "Success! App '$id' fully installed."
}

# Runs one command with its arguments; returns 1 for quit.
run() {
    local command="${1,,}"; shift
    case "$command" in
        force_install_dir) install_dir="${1:-}" ;;
        login)
            if [ "${1:-}" = "anonymous" ]; then
                say "Connecting anonymously to Steam Public...OK"
                say "Waiting for client config...OK"
                say "Waiting for user info...OK"
                logged_in=1
            else
                say "Logging in user '${1:-}' to Steam Public...FAILED (Invalid Password)"
                failed=1
            fi
            ;;
        app_update) app_update "${1:-}" "$( [ "${2:-}" = validate ] && echo validate )" ;;
        quit|exit) return 1 ;;
        "") ;;
        *) say "Command not found: $command" ;;
    esac
    return 0
}

say "Redirecting stderr to '$here/logs/stderr.txt'"
say "Loading Steam API...OK"

# The command line: each +command takes the words up to the next +command.
quit=0
command=()
for word in "$@" ""; do
    if [ -z "$word" ] || [ "${word:0:1}" = "+" ]; then
        if [ "${#command[@]}" -gt 0 ]; then
            run "${command[@]}" || { quit=1; break; }
        fi
        command=()
        [ -n "$word" ] && command=("${word:1}")
    else
        command+=("$word")
    fi
done

# With no +quit, commands are read at the prompt, as a person would type them.
while [ "$quit" -eq 0 ]; do
    printf 'Steam>'
    read -r -a line || break
    run "${line[@]}" || break
done

say "Unloading Steam API...OK"
[ "$failed" -eq 0 ] || exit 8
exit 0
