#!/usr/bin/env python3
"""Stand-in for the CEEMENT collection server, reached by CEEMENTManager.exe as its http_proxy.

Usage: ceement_server.py FOLDER [name=value ...]
Listens on a free loopback port and prints it. A GET (the heartbeat page) answers 200. A POST is
checked like Transporter makes it: the Handshake header is GetHashValue("MellaDor" + the decimal
CRC-32 of the body as sent), an application/gzip body is gunzipped, and the XML after "message="
must be a ceement-request. Each accepted request is kept in FOLDER as request-N.xml, and the answer
carries a <config/> element with the name=value pairs given at the start.
"""
import gzip
import http.server
import os
import sys
import xml.etree.ElementTree as ET
import zlib
from xml.sax.saxutils import quoteattr


def hash_value(text):
    """Transporter.GetHashValue: hash = 67 * hash + char, wrapping as a 32-bit signed int."""
    h = 0
    for ch in text:
        h = (67 * h + ord(ch)) & 0xFFFFFFFF
    return h - (1 << 32) if h >= 1 << 31 else h


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        self.answer(b"<html><body>CEEMENT</body></html>", "text/html")

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        status = "ok"
        try:
            if self.headers.get("Handshake") != str(hash_value("MellaDor%d" % zlib.crc32(body))):
                raise ValueError("bad handshake")
            if self.headers.get("Content-Type") == "application/gzip":
                body = gzip.decompress(body)
            text = body.decode("utf-8")
            if not text.startswith("message="):
                raise ValueError("no message")
            request = text[len("message="):]
            if not ET.fromstring(request).tag.endswith("ceement-request"):
                raise ValueError("not a ceement-request")
            count = len(os.listdir(self.server.folder))
            with open(os.path.join(self.server.folder, "request-%d.xml" % (count + 1)), "w") as f:
                f.write(request)
        except (ValueError, OSError, EOFError, zlib.error, ET.ParseError) as e:
            sys.stderr.write("ceement_server: refused a request: %s\n" % e)
            status = "error"
        answer = '<ceement-response status_code="%s"><payload><config%s/></payload></ceement-response>' % (
            status, self.server.config)
        self.answer(answer.encode("utf-8"), "text/xml")

    def answer(self, data, content_type):
        self.send_response(200)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


def main():
    server = http.server.HTTPServer(("127.0.0.1", 0), Handler)
    server.folder = sys.argv[1]
    os.makedirs(server.folder, exist_ok=True)
    pairs = [arg.split("=", 1) for arg in sys.argv[2:]]
    server.config = "".join(" %s=%s" % (name, quoteattr(value)) for name, value in pairs)
    print(server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
