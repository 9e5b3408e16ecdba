#!/usr/bin/env bash
# Builds FilePicker.exe and drives its dialog with xdotool under an Xvfb of its own, as a user would.
[ -n "${PICKER_XVFB:-}" ] || PICKER_XVFB=1 exec xvfb-run -a bash "$0"
cd "$(dirname "$0")/.." && dotnet build -c Release src/FilePicker.csproj > /tmp/filepicker-build.log || { cat /tmp/filepicker-build.log; exit 1; }
exe=$PWD/src/bin/Release/net48/FilePicker.exe
tmp=/tmp/filepicker-test.$$; rm -rf $tmp; mkdir -p $tmp/home/Downloads
touch "$tmp/my clip.mp4" $tmp/home/Downloads/shop.png

x() { xdotool "$@" 2>/dev/null; } # xdotool, without the focus warnings of an X server with no window manager
start() { # start CASE [ARG]: a fresh copy of the exe in $tmp/CASE, started; its dialog in $win
  dir=$tmp/$1; mkdir -p $dir; cp "$exe" $dir/
  mono $dir/FilePicker.exe ${2:+"$2"} > $dir/out 2>/dev/null & pid=$!
  for i in $(seq 60); do win=$(x search --name Selecione | head -1); [ -n "$win" ] && return; sleep 0.5; done
}
ends() { # the program ends within ten seconds
  for i in $(seq 40); do kill -0 $pid 2>/dev/null || return 0; sleep 0.25; done; kill $pid; return 1
}
pick() { x type --window $win "$1"; x key --window $win Return; ends; }

video() { # no argument: the full path comes back on stdout and in chosen_video_result.txt
  start video && [[ $(x getwindowname $win) == *Transmiss* ]] && pick "$tmp/my clip.mp4" || return 1
  printf '%s' "$tmp/my clip.mp4" | cmp -s - $dir/out &&
  printf '\xef\xbb\xbf%s\n%s\n%s' "$tmp/my clip.mp4" "$tmp/my clip.mp4" "my clip.mp4" | cmp -s - $dir/chosen_video_result.txt
}
banner() { # "Banner": the image dialog starts in ~/Downloads, so a bare name gives the path there
  HOME=$tmp/home start banner Banner && [[ $(x getwindowname $win) == *Banner* ]] && pick shop.png &&
  [ "$(sed -n 1p $dir/chosen_banner_result.txt)" = $'\xef\xbb\xbf'$tmp/home/Downloads/shop.png ]
}
cancel() { # a missing name is refused and the dialog stays; Escape then ends it with nothing
  start cancel && x type --window $win $tmp/nothere.mp4 && x key --window $win Return
  sleep 1; [ -n "$(x search --name '^OK$')" ] && kill -0 $pid || return 1
  x key --window $win Return; sleep 0.5; x windowfocus $win; x key --window $win Escape
  ends && [ ! -s $dir/out ] && ! ls $dir/chosen_* 2>/dev/null
}
error() { # a folder where the result file goes: the exception lands in picker_error.txt
  mkdir -p $tmp/error/chosen_video_result.txt
  start error && pick "$tmp/my clip.mp4" && grep -qs Exception $tmp/error/picker_error.txt
}

pass=0; fail=0
for t in video banner cancel error; do
  if $t; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $t"; fi
done
rm -rf $tmp
echo "$pass passed, $fail failed"
[ $fail = 0 ]
