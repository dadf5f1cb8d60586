#!/usr/bin/env python3
"""Stand-in for the cross-promotion storage server: serves this folder over HTTP on 127.0.0.1.

It also answers proxy-style requests (GET http://host/path), so the game keeps its storage URL and
reaches this server through the standard http_proxy setting. Usage: server.py [PORT] (0 picks a free
port); the first line printed is the port it listens on.
"""
import http.server, os, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def __init__(self, *args, **kwargs):
        super().__init__(*args, directory=os.path.dirname(os.path.abspath(__file__)), **kwargs)

    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)

    def log_message(self, *args):
        pass


server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 0), Handler)
print(server.server_address[1], flush=True)
server.serve_forever()
