#!/usr/bin/env python3
"""Stand-in for the client's server (the update server), which is not here.

    python3 stubs/server.py FOLDER PORT

Serves the files under FOLDER by their path on 127.0.0.1:PORT, e.g. /Downloads/dcversionupgrade.txt. Set as an
HTTP proxy, it answers a request for a full address (http://updates.example/download/...) from the same
folder by that address's path, so fixed addresses in the client are answered on this machine.
"""
import http.server
import os
import sys
import urllib.parse


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path = urllib.parse.urlsplit(self.path).path
        file = os.path.join(self.server.folder, *[p for p in path.split("/") if p not in ("", ".", "..")])
        if not os.path.isfile(file):
            self.send_error(404)
            return
        with open(file, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Handler)
    server.folder = sys.argv[1]
    server.serve_forever()
