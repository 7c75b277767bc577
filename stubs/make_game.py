#!/usr/bin/env python3
"""Builds the stand-in games of stubs/ into a folder: python3 stubs/make_game.py OUT

Copies every stand-in tree (the two game installs and home/) under OUT, turns each folder
named *.pak into a zip of that name holding the folder's files (names with '/'), and writes
the game folders' real paths into the game.log files of home/my games. When Mono's mcs is
there, it also builds the stand-in programs (programs/build.sh): each game's exe and editor exe
into its folder, explorer.exe and Mow_Player.exe into OUT/bin. A run then points HOME at
OUT/home (Mono maps the Documents folder to $HOME), --game at OUT/<game>, puts OUT/bin on PATH
and copies OUT/bin/Mow_Player.exe beside Mow_tank.exe.
"""
import os
import shutil
import subprocess
import sys
import zipfile

HERE = os.path.dirname(os.path.abspath(__file__))
TREES = ["Men of War Assault Squad 2", "Call to Arms - Gates of Hell", "home"]
PLACEHOLDERS = {"@GAMEDIR_AS2@": TREES[0], "@GAMEDIR_GOH@": TREES[1]}
# Where the stand-in programs go (GameRegistry: as2 keeps its exes at the top, goh in binaries\x64).
PROGRAMS = [(TREES[0], ["mowas_2.exe", "mowas_2_ed.exe"]),
            (os.path.join(TREES[1], "binaries", "x64"), ["call_to_arms.exe", "call_to_arms_ed.exe"]),
            ("bin", ["explorer.exe", "Mow_Player.exe"])]


def zip_pak(folder):
    """Replace the folder by a deflated zip of the same name."""
    tmp = folder + ".zip"
    with zipfile.ZipFile(tmp, "w", zipfile.ZIP_DEFLATED) as z:
        for root, dirs, files in os.walk(folder):
            dirs.sort()
            for name in sorted(files):
                full = os.path.join(root, name)
                z.write(full, os.path.relpath(full, folder).replace(os.sep, "/"))
    shutil.rmtree(folder)
    os.rename(tmp, folder)


def main(out):
    out = os.path.abspath(out)
    os.makedirs(out, exist_ok=True)
    for tree in TREES:
        dst = os.path.join(out, tree)
        if os.path.exists(dst):
            shutil.rmtree(dst)
        shutil.copytree(os.path.join(HERE, tree), dst)
        paks = [r for r, d, f in os.walk(dst) if r.lower().endswith(".pak")]
        for pak in sorted(paks, key=len, reverse=True):
            zip_pak(pak)
    for root, dirs, files in os.walk(os.path.join(out, "home")):
        for name in files:
            if name != "game.log":
                continue
            path = os.path.join(root, name)
            with open(path, "rb") as f:
                text = f.read()
            for key, tree in PLACEHOLDERS.items():
                text = text.replace(key.encode(), os.path.join(out, tree).encode())
            with open(path, "wb") as f:
                f.write(text)
    if shutil.which("mcs"):
        for folder, names in PROGRAMS:
            subprocess.check_call(["bash", os.path.join(HERE, "programs", "build.sh"), os.path.join(out, folder)] + names)
    print("stand-in games built in " + out)


if __name__ == "__main__":
    if len(sys.argv) != 2:
        sys.exit("usage: make_game.py OUT")
    main(sys.argv[1])
