#!/usr/bin/env python3
"""Stand-in for the two outside services that 001's Translator reaches, served on this machine
as an HTTP proxy (point http_proxy at it; Translator's code and addresses stay as they are):

- the token service (a sign-in, https, reached through CONNECT): hands any client a new bearer
  token in the JSON shape AdmAccessToken reads. Its TLS certificate is made here at start;
  Mono trusts it once it is imported with `cert-sync --user <certdir>/cert.pem`.
- the translation service (http): answers Translate?text=..&from=..&to=.. for a token it handed
  out with the text marked by the target language, as the XML-serialized string Translator
  reads with DataContractSerializer; an unknown token gets 401 with a message body.

Usage: translator_stub.py [port] [certdir]   (defaults 8118, /tmp/translator_stub)
"""
import http.server, json, os, secrets, socketserver, ssl, subprocess, sys, urllib.parse
from xml.sax.saxutils import escape

TOKEN_HOST = "datamarket.accesscontrol.windows.net"
TRANSLATE_HOST = "api.microsofttranslator.com"
tokens = set()


class Handler(http.server.BaseHTTPRequestHandler):
    def reply(self, code, ctype, body):
        data = body.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_CONNECT(self):
        if self.path.split(":")[0] != TOKEN_HOST:
            self.send_error(502, "unknown host")
            return
        self.send_response(200, "Connection established")
        self.end_headers()
        self.wfile.flush()
        tls = self.server.tls.wrap_socket(self.connection, server_side=True)
        # The tunnel carries one request to the token service.
        inner = Handler.__new__(Handler)
        inner.server = self.server
        inner.client_address = self.client_address
        inner.request = inner.connection = tls
        inner.rfile = tls.makefile("rb")
        inner.wfile = tls.makefile("wb")
        inner.handle_one_request()
        inner.wfile.flush()
        self.close_connection = True

    def do_POST(self):
        if urllib.parse.urlparse(self.path).path != "/v2/OAuth2-13":
            self.send_error(404)
            return
        form = urllib.parse.parse_qs(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("ascii"))
        token = secrets.token_hex(16)
        tokens.add(token)
        self.reply(200, "application/json", json.dumps({
            "access_token": token, "token_type": "http://schemas.xmlsoap.org/ws/2009/11/swt-token-profile-1.0",
            "expires_in": "600", "scope": form.get("scope", [""])[0]}))

    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        if url.hostname != TRANSLATE_HOST or url.path != "/v2/Http.svc/Translate":
            self.send_error(502, "unknown address")
            return
        auth = self.headers.get("Authorization", "")
        if not auth.startswith("Bearer ") or auth[7:] not in tokens:
            self.reply(401, "text/plain", "ArgumentException: The incoming token is not valid.")
            return
        query = urllib.parse.parse_qs(url.query)
        text, to = query.get("text", [""])[0], query.get("to", [""])[0]
        self.reply(200, "application/xml", '<string xmlns="http://schemas.microsoft.com/2003/10/Serialization/">'
                   + escape("[" + to + "] " + text) + "</string>")


def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8118
    certdir = sys.argv[2] if len(sys.argv) > 2 else "/tmp/translator_stub"
    os.makedirs(certdir, exist_ok=True)
    cert, key = os.path.join(certdir, "cert.pem"), os.path.join(certdir, "key.pem")
    if not os.path.exists(cert):
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "30",
                        "-keyout", key, "-out", cert, "-subj", "/CN=" + TOKEN_HOST,
                        "-addext", "subjectAltName=DNS:" + TOKEN_HOST,
                        "-addext", "basicConstraints=critical,CA:TRUE"], check=True, capture_output=True)
    server = socketserver.ThreadingTCPServer(("127.0.0.1", port), Handler)
    server.tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    server.tls.load_cert_chain(cert, key)
    print("translator stand-in on 127.0.0.1:%d, certificate %s" % (port, cert), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
