#!/usr/bin/env python3
"""Stand-in for the outside lookup hosts, not the real services: a plain-HTTP proxy on 127.0.0.1
that answers the site's requests to checkdomain.matbao.vn (Type=1 status, Type=3 whois),
data.alexa.com (Alexa XML) and toolbarqueries.google.com (Google toolbar rank) from data.json
beside it, read again on every request. Any other host gets 502.

Usage: proxy.py PORT   (scripts/start.sh runs it and points the site's http_proxy at it)
"""
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import quoteattr

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json")


def load():
    with open(DATA, encoding="utf-8") as f:
        return json.load(f)


def bare(name):
    """The domain of a name as a visitor may type it: "http://www.Example.com/" gives "example.com"."""
    name = name.strip().lower().split("://", 1)[-1].split("/", 1)[0]
    return name[4:] if name.startswith("www.") else name


def matbao(query, data):
    """Type=1: "True" when the domain is registered (the site then asks for its whois), else
    "False". Type=3: the whois lines of a registered domain, joined by <br />."""
    domain = bare(query.get("domain", [""])[0])
    whois = data["registered"].get(domain)
    kind = query.get("Type", [""])[0]
    if kind == "1":
        return 200, "text/plain", "True" if whois is not None else "False"
    if kind == "3":
        return 200, "text/plain", "<br />".join(whois or [])
    return 400, "text/plain", "Type must be 1 or 3"


def alexa(query, data):
    """The Alexa XML; a domain without a rank gets a document without SD (no COUNTRY)."""
    domain = bare(query.get("url", [""])[0])
    rank = data["alexa"].get(domain)
    url = quoteattr(domain + "/")
    body = ""
    if rank is not None:
        body = "<SD><POPULARITY URL=%s TEXT=\"%d\" SOURCE=\"panel\"/><COUNTRY CODE=%s RANK=\"%d\"/></SD>" % (
            url, rank["popularity"], quoteattr(rank["country"]), rank["countryRank"])
    return 200, "text/xml", '<?xml version="1.0" encoding="UTF-8"?>\n<ALEXA VER="0.9" URL=%s HOME="0" AID="=">%s</ALEXA>\n' % (url, body)


def google(query, data):
    """"Rank_1:1:N" for a domain with a rank, an empty reply otherwise (as the toolbar did)."""
    q = query.get("q", [""])[0]
    rank = data["google"].get(bare(q[5:] if q.startswith("info:") else q))
    return 200, "text/plain", "" if rank is None else "Rank_1:1:%d" % rank


HOSTS = {
    "checkdomain.matbao.vn": matbao,
    "data.alexa.com": alexa,
    "toolbarqueries.google.com": google,
}


class Proxy(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        answer = HOSTS.get((url.hostname or "").lower())
        if answer is None:
            status, kind, body = 502, "text/plain", "not a host this stand-in serves"
        else:
            status, kind, body = answer(parse_qs(url.query), load())
        data = body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", kind + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_CONNECT(self):
        self.send_error(502)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Proxy).serve_forever()
