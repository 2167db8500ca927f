"""Stand-in for the SOAP update service (wc_update_service): answers GetComponentsInfo from catalog.json
and serves the installer stand-in at each DownloadUrl. Reached as an HTTP proxy (http_proxy), so the
request line carries the absolute URL. Usage: server.py INSTALLER PORT_FILE; it binds a free port
on 127.0.0.1 and writes it to PORT_FILE."""
import json, os, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.etree import ElementTree as ET

SOAP, NS = "http://schemas.xmlsoap.org/soap/envelope/", "http://tempuri.org/"
CATALOG = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "catalog.json")))
FIELDS = ("Name", "Notes", "Version", "DownloadUrl")


def components_info(platform):
    envelope = ET.Element("{%s}Envelope" % SOAP)
    response = ET.SubElement(ET.SubElement(envelope, "{%s}Body" % SOAP), "{%s}GetComponentsInfoResponse" % NS)
    result = ET.SubElement(response, "{%s}GetComponentsInfoResult" % NS)
    components = ET.SubElement(result, "{%s}Components" % NS)
    for component in CATALOG["Platforms"].get(platform, []):
        info = ET.SubElement(components, "{%s}ComponentInfoResponse" % NS)
        for field in FIELDS:
            ET.SubElement(info, "{%s}%s" % (NS, field)).text = component[field]
    ET.SubElement(result, "{%s}Generation" % NS).text = CATALOG["Generation"]
    return ET.tostring(envelope, encoding="utf-8", xml_declaration=True)


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body, content_type):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        body = ET.fromstring(self.rfile.read(int(self.headers["Content-Length"])))
        request = body.find(".//{%s}GetComponentsInfo/{%s}request" % (NS, NS))
        if request is None:
            return self.reply(500, b"unknown operation", "text/plain")
        self.reply(200, components_info(request.findtext("{%s}Platform" % NS)), "text/xml; charset=utf-8")

    def do_GET(self):
        urls = [c["DownloadUrl"] for p in CATALOG["Platforms"].values() for c in p]
        if self.path not in urls:
            return self.reply(404, b"not found", "text/plain")
        with open(sys.argv[1], "rb") as installer:
            self.reply(200, installer.read(), "application/octet-stream")


server = ThreadingHTTPServer(("127.0.0.1", 0), Handler)
with open(sys.argv[2], "w") as port_file:
    port_file.write(str(server.server_address[1]))
server.serve_forever()
