#!/usr/bin/env python3
"""Stand-in for the store-link web server: serves stubs/storelink/ on 127.0.0.1 to the command it
runs, as that command's HTTP_PROXY, so the game's store-link URL is answered from here."""
import functools, http.server, os, subprocess, sys, threading, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)

    def log_message(self, *args):
        pass


folder = os.path.join(os.path.dirname(os.path.abspath(__file__)), "storelink")
server = http.server.ThreadingHTTPServer(("127.0.0.1", 0), functools.partial(Handler, directory=folder))
server.handle_error = lambda request, address: None  # a client that leaves without closing
threading.Thread(target=server.serve_forever, daemon=True).start()
env = dict(os.environ, HTTP_PROXY="http://127.0.0.1:%d" % server.server_port)
sys.exit(subprocess.call(sys.argv[1:], env=env))
