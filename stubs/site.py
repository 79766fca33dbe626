#!/usr/bin/env python3
"""スタンドイン: 定義ファイルのダウンロードサイトの代わりです。

使い方: python3 stubs/site.py FOLDER YYYYMMDD-NNN-x86.exe

インストーラのスタンドイン (stubs/DefInstaller.cs) を FOLDER/<ファイル名> にビルドし、
FOLDER の中で一番新しい YYYYMMDD-NNN-x86.exe へのリンクとその MD5 を、SiteReader.GetDownloadInfo が
読む形で FOLDER/index.html に書き、FOLDER を http://localhost/ (ポート 80) で公開します。
BaseURL は http://localhost/index.html です。
"""
import functools, hashlib, http.server, os, re, subprocess, sys

folder, name = sys.argv[1], sys.argv[2]
if not re.fullmatch(r"\d{8}-\d{3}-x86\.exe", name):
    sys.exit("ファイル名は YYYYMMDD-NNN-x86.exe の形にしてください: " + name)
os.makedirs(folder, exist_ok=True)
source = os.path.join(os.path.dirname(os.path.abspath(__file__)), "DefInstaller.cs")
subprocess.run(["mcs", "-nologo", "-out:" + os.path.join(folder, name), source], check=True)

newest = max(f for f in os.listdir(folder) if re.fullmatch(r"\d{8}-\d{3}-x86\.exe", f))
with open(os.path.join(folder, newest), "rb") as f:
    md5 = hashlib.md5(f.read()).hexdigest()
with open(os.path.join(folder, "index.html"), "w", encoding="shift_jis") as f:
    f.write('<html><body>\n<a href="/%s">%s</a>\n<a href="/index.html">MD5</a>: %s <a href="/index.html">top</a>\n</body></html>\n'
            % (newest, newest, md5))
print("index.html:", newest, md5, flush=True)

handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=folder)
http.server.ThreadingHTTPServer(("127.0.0.1", 80), handler).serve_forever()
