"""Test harness: starts the site the README's way (scripts/start.sh) on a copy of src/ with a
fresh database, and drives it over HTTP."""
import email
import fcntl
import os
import re
import shutil
import sqlite3
import subprocess
import struct
import tempfile
import uuid
import zlib

import pytest
import requests

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
# MIRETEC_TEST_PORT moves the test site (and the ports after it) so that two runs can coexist.
PORT = int(os.environ.get("MIRETEC_TEST_PORT", "18080"))
FCGI_PORT, SMTP_PORT = PORT + 1, PORT + 2
TOKEN = r'name="__RequestVerificationToken" type="hidden" value="([^"]+)"'


class Site:
    def __init__(self, base, webroot, rundir):
        self.base = base
        self.webroot = webroot
        self.rundir = rundir
        self.db = os.path.join(webroot, "App_Data", "MireTec.db")

    def url(self, path):
        return self.base + path

    def sql(self, query, params=()):
        """Runs one statement on the site's database; returns the rows, or the new row id."""
        with sqlite3.connect(self.db) as con:
            cur = con.execute(query, params)
            return cur.fetchall() if cur.description else cur.lastrowid

    def mail(self):
        with open(os.path.join(self.rundir, "mail.log"), encoding="utf-8", errors="replace") as f:
            return f.read()

    def session(self):
        """A browser-like session; pages are UTF-8 (their meta tag says so, the header does not)."""
        s = requests.Session()
        s.hooks["response"].append(lambda r, *args, **kwargs: setattr(r, "encoding", "utf-8"))
        return s

    def get(self, path, **kwargs):
        return self.session().get(self.url(path), **kwargs)

    def post(self, path, **kwargs):
        return self.session().post(self.url(path), **kwargs)

    def login(self, username="admin", password="admin123"):
        s = self.session()
        r = s.post(self.url("/tenmien/quan-tri"), data={"Username": username, "Password": password})
        r.raise_for_status()
        # As admin.js does, each post carries the anti-forgery token of the admin layout.
        found = re.search(TOKEN, r.text)
        if found:
            send = s.request

            def request(method, url, data=None, **kwargs):
                if method == "POST" and "__RequestVerificationToken" not in (data or {}):
                    data = dict(data or {}, __RequestVerificationToken=found.group(1))
                return send(method, url, data=data, **kwargs)
            s.request = request
        return s


@pytest.fixture(scope="session")
def site():
    tmp = tempfile.mkdtemp(prefix="miretec-test-")
    webroot = os.path.join(tmp, "www")
    rundir = os.path.join(tmp, "run")
    with open("/tmp/miretec-build.lock", "w") as lock:
        fcntl.flock(lock, fcntl.LOCK_EX)  # not while a build writes src/bin
        shutil.copytree(os.path.join(ROOT, "src"), webroot, ignore=shutil.ignore_patterns("obj", "*.db", "Images", "Files"))
    db = os.path.join(webroot, "App_Data", "MireTec.db")
    with open(os.path.join(webroot, "App_Data", "MireTec.sql"), encoding="utf-8") as f:
        script = f.read()
    with sqlite3.connect(db) as con:
        con.executescript(script)
        con.execute("UPDATE Config SET Value = ? WHERE Id = 'Port'", (str(SMTP_PORT),))
    env = dict(os.environ, MIRETEC_WEBROOT=webroot, MIRETEC_RUNDIR=rundir,
               MIRETEC_PORT=str(PORT), MIRETEC_FCGI_PORT=str(FCGI_PORT), MIRETEC_PROXY_PORT=str(PORT + 3))
    subprocess.run([os.path.join(ROOT, "scripts", "start.sh")], env=env, check=True)
    try:
        yield Site("http://127.0.0.1:%d" % PORT, webroot, rundir)
    finally:
        subprocess.run([os.path.join(ROOT, "scripts", "stop.sh")], env=env)
        shutil.rmtree(tmp, ignore_errors=True)


@pytest.fixture(scope="session")
def admin(site):
    return site.login()


def text(html):
    """The page's text without tags, entities decoded, for assertions on what a reader sees."""
    import html as h
    return h.unescape(re.sub(r"<[^>]+>", " ", html))


def words(html):
    """The visible text with its runs of blanks made single spaces."""
    return " ".join(text(html).split())


def uid():
    return uuid.uuid4().hex[:10]


def token(session, site, path):
    """The anti-forgery token of the form on the page, for a post in the same session."""
    r = session.get(site.url(path))
    assert r.status_code == 200, path
    return re.search(TOKEN, r.text).group(1)


def forged(session, site, path, data=None):
    """A post with the session's cookies but without the page's token, as another site sends it."""
    return requests.post(site.url(path), data=data, cookies=session.cookies)


def png(width=2, height=2):
    """A minimal RGB PNG of the given size."""
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data) & 0xFFFFFFFF)
    rows = b"".join(b"\x00" + b"\x10\x80\xf0" * width for _ in range(height))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))


def mails(site):
    """The mails the site sent, as (recipient, decoded body)."""
    found = re.findall(r"-+ MESSAGE FOLLOWS -+\n(.*?)\n-+ END MESSAGE -+", site.mail(), re.S)
    messages = [email.message_from_string(m) for m in found]
    return [(m["To"], m.get_payload(decode=True).decode("utf-8")) for m in messages]
