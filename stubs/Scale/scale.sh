#!/bin/sh
# 替身(stand-in)：电子秤（USB 键盘口秤）。称重界面的重量框由秤像键盘一样输入重量再回车；
# 这里用 xdotool 向当前有焦点的窗口输入重量（Kg）和回车。
#   DISPLAY=:N sh stubs/Scale/scale.sh 1.25
xdotool type --delay 30 "${1:?重量(Kg)}"
xdotool key Return
