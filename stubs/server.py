#!/usr/bin/env python3
"""Stand-in for the client's server (updates and registration), which is not here.

    python3 stubs/server.py FOLDER PORT [ACCOUNTS]

Serves the files under FOLDER by their path on 127.0.0.1:PORT, e.g. /Downloads/dcversionupgrade.txt. Set as an
HTTP proxy, it answers a request for a full address (http://updates.example/download/...) from the same
folder by that address's path, so fixed addresses in the client are answered on this machine.

ACCOUNTS is a JSON file of the accounts the registration form (POST /desktopInstall.html) knows:
[{"user": "ann", "password": "secret", "facebook": "1001", "mailSent": false}, ...]. Its reply's first header,
status, is "success" or "failure", and msg carries the text: the user's name on success. Each form is logged on
stderr as it was sent.
"""
import http.server
import json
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

    def do_POST(self):
        if urllib.parse.urlsplit(self.path).path != "/desktopInstall.html":
            self.send_error(404)
            return
        body = self.rfile.read(int(self.headers["Content-Length"])).decode("ascii")
        self.log_message("form %s", body)
        form = urllib.parse.parse_qs(body)
        value = lambda name: form.get(name, [""])[0]
        if "uid" in form:
            found = [a for a in self.server.accounts if a.get("facebook") == value("uid")]
            status, msg = ("success", found[0]["user"]) if found else ("failure", "This Facebook account is not registered.")
        else:
            found = [a for a in self.server.accounts if a["user"] == value("user") and a["password"] == value("password")]
            if not found:
                status, msg = "failure", "Invalid username or password."
            elif found[0].get("mailSent"):
                status, msg = "failure", "Mail has been sent to your email address for activation."
            else:
                status, msg = "success", found[0]["user"]
        self.send_response_only(200)
        self.send_header("status", status)
        self.send_header("msg", msg)
        self.send_header("Content-Length", "0")
        self.end_headers()


if __name__ == "__main__":
    server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Handler)
    server.folder = sys.argv[1]
    server.accounts = json.load(open(sys.argv[3])) if len(sys.argv) > 3 else []
    server.serve_forever()
