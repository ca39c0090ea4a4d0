#!/usr/bin/env python3
"""Stand-in, on 127.0.0.1, for every web service that the viewer calls (no machine here reaches
the internet). One HTTP server answers both plain requests and proxy-style requests (an absolute
URL in the request line, as sent when the program's custom proxy points here):
- /wms, /wfs, /wcs, /ows: OGC WMS, WFS and WCS, run by Debian's MapServer (mapserv) on stubs.map;
  WFS Transaction requests (WFS-T 1.0.0 and 1.1.0, posted) on the places layer are answered here.
- /wmts: OGC WMTS 1.0.0 (GetCapabilities, GetTile in KVP and RESTful form), one tile matrix set.
- /tiles/...: the Virtual Earth tile hosts ecn.t0-t3.tiles.virtualearth.net (quadkey tiles).
- /legacyservice/search.ashx: the Virtual Earth geocoder (dev.virtualearth.net), on places.geojson.
- /aerial.maps.yimg.com/... and /png.maps.yimg.com/...: the Yahoo tile hosts us.maps3.yimg.com and
  us.i1.yimg.com (x/y/z tiles counted from the equator).
- .../{z}/{x}/{y}.png on any host, or /osm/{z}/{x}/{y}.png: an OpenStreetMap-style tile server.
- .../mapagent.fcgi on any host: a MapGuide map agent (resources, map definitions, map images).
- /Gaia/GaiaOnlineData.xml: the update feed (www.map-updates.example), the file beside this one.
Every tile and map image is drawn by the WMS for its bounds.
"""
import json
import math
import os
import re
import subprocess
import sys
import tempfile
import threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, unquote_plus, urlencode, urlsplit
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
PORT = int(os.environ.get("STUBS_PORT", "8765"))
HALF = 20037508.342789244  # half the Web Mercator world, in metres
SEA = "0x9CC0E6"
# Tile styles: WMS layers, image type, transparent background.
STYLES = {
    "road": ("land,rivers,places", "image/png", False),
    "aerial": ("elevation", "image/jpeg", False),
    "hybrid": ("elevation,rivers,places", "image/jpeg", False),
    "hillshade": ("land,relief,rivers,places", "image/png", False),
    "overlay": ("rivers,places", "image/png", True),
}
# WMTS tile matrix set in degrees: level z has 2^(z+1) by 2^z tiles of 256 pixels.
TMS, LEVELS = "WGS84", 12
DEG_PER_M = 360 / 40075016.68557849
# The places layer as WFS transactions have changed it, for this server's run; stubs.map reads it
# from then on (%places%). It is removed when the server starts.
RUN = os.path.join(tempfile.gettempdir(), "stubs-%d" % PORT, "places.geojson")
RUN_LOCK = threading.Lock()
WFS, OGC, GML = "{http://www.opengis.net/wfs}", "{http://www.opengis.net/ogc}", "{http://www.opengis.net/gml}"


def mapserv(query, method="GET", body=b"", ctype="", script="/wms"):
    if os.path.exists(RUN):
        query = "&".join(filter(None, (query, "places=" + RUN)))
    env = dict(os.environ, REQUEST_METHOD=method, QUERY_STRING=query, SCRIPT_NAME=script,
               SERVER_NAME="127.0.0.1", SERVER_PORT=str(PORT), CONTENT_TYPE=ctype,
               CONTENT_LENGTH=str(len(body)), MAPSERVER_CONFIG_FILE=os.path.join(HERE, "mapserver.conf"))
    out = subprocess.run(["mapserv"], input=body, env=env, cwd=HERE, capture_output=True).stdout
    head, _, data = out.partition(b"\r\n\r\n") if b"\r\n\r\n" in out else out.partition(b"\n\n")
    headers = dict(line.split(":", 1) for line in head.decode("latin-1").splitlines() if ":" in line)
    status = int(headers.pop("Status", "200").split()[0])
    return status, headers.get("Content-Type", "text/plain").strip(), data


def draw(style, srs, bbox, width=256, height=256, fmt=None, bgcolor=SEA):
    layers, mime, transparent = STYLES[style] if style in STYLES else (style, "image/png", False)
    query = urlencode({"SERVICE": "WMS", "VERSION": "1.1.1", "REQUEST": "GetMap", "LAYERS": layers,
                       "STYLES": "", "SRS": srs, "BBOX": ",".join("%.10f" % v for v in bbox),
                       "WIDTH": width, "HEIGHT": height, "FORMAT": fmt or mime, "BGCOLOR": bgcolor,
                       "TRANSPARENT": "TRUE" if transparent else "FALSE"})
    return mapserv(query)


def mercator_tile(x, y, z):
    """Bounds in EPSG:3857 of tile x, y (counted from the top left) at zoom z."""
    size = 2 * HALF / (1 << z)
    return (-HALF + x * size, HALF - (y + 1) * size, -HALF + (x + 1) * size, HALF - y * size)


def quadkey_tile(key):
    x = y = 0
    for digit in key:
        x, y = x * 2 + (int(digit) & 1), y * 2 + (int(digit) >> 1)
    return x, y, len(key)


def yahoo_tile(x, y, z):
    """Bounds in EPSG:3857 of a tile whose world is 2^(26-z) pixels wide and whose rows count
    256 pixels north from the equator."""
    step = 256 * 2 * HALF / (1 << (26 - z))
    return (-HALF + x * step, y * step, -HALF + (x + 1) * step, (y + 1) * step)


def wmts_tile(level, row, col):
    size = 180.0 / (1 << level)
    return (-180 + col * size, 90 - (row + 1) * size, -180 + (col + 1) * size, 90 - row * size)


def geocode(address):
    """Looks each comma-separated part of the address up in places.geojson; a later part may
    name the country. Returns the viewport (min lat, min lon, max lat, max lon) or None."""
    with open(os.path.join(HERE, "data", "places.geojson"), encoding="utf-8") as f:
        places = json.load(f)["features"]
    parts = [p.strip().lower() for p in address.split(",") if p.strip()]
    for i, part in enumerate(parts):
        found = [p for p in places if p["properties"]["name"].lower() == part]
        if found:
            rest = parts[i + 1:]
            best = [p for p in found if p["properties"]["country"].lower() in rest] or found
            lon, lat = best[0]["geometry"]["coordinates"]
            half = best[0]["properties"]["span"] / 2
            return lat - half, lon - half, lat + half, lon + half
    return None


def wmts_capabilities(base):
    layers = "".join(
        '<Layer><ows:Title>%s</ows:Title><ows:WGS84BoundingBox><ows:LowerCorner>-180 -90</ows:LowerCorner>'
        '<ows:UpperCorner>180 90</ows:UpperCorner></ows:WGS84BoundingBox><ows:Identifier>%s</ows:Identifier>'
        '<Style isDefault="true"><ows:Identifier>default</ows:Identifier></Style><Format>%s</Format>'
        '<TileMatrixSetLink><TileMatrixSet>%s</TileMatrixSet></TileMatrixSetLink>'
        '<ResourceURL format="%s" resourceType="tile" template="%s/%s/default/%s/{TileMatrix}/{TileRow}/{TileCol}.%s"/>'
        '</Layer>\n' % (name, name, mime, TMS, mime, base, name, TMS, mime.split("/")[1])
        for name, (_, mime, _) in STYLES.items())
    matrices = "".join(
        '<TileMatrix><ows:Identifier>%d</ows:Identifier><ScaleDenominator>%.10f</ScaleDenominator>'
        '<TopLeftCorner>-180 90</TopLeftCorner><TileWidth>256</TileWidth><TileHeight>256</TileHeight>'
        '<MatrixWidth>%d</MatrixWidth><MatrixHeight>%d</MatrixHeight></TileMatrix>\n'
        % (z, 180.0 / 256 / (1 << z) / (0.00028 * DEG_PER_M), 2 << z, 1 << z) for z in range(LEVELS))
    get = ('<ows:Get xlink:href="%s"><ows:Constraint name="GetEncoding"><ows:AllowedValues>'
           '<ows:Value>%s</ows:Value></ows:AllowedValues></ows:Constraint></ows:Get>')
    dcp = "<ows:DCP><ows:HTTP>%s%s</ows:HTTP></ows:DCP>" % (get % (base + "?", "KVP"), get % (base + "/", "RESTful"))
    return ('<?xml version="1.0" encoding="UTF-8"?>\n<Capabilities xmlns="http://www.opengis.net/wmts/1.0" '
            'xmlns:ows="http://www.opengis.net/ows/1.1" xmlns:xlink="http://www.w3.org/1999/xlink" version="1.0.0">\n'
            '<ows:ServiceIdentification><ows:Title>Stand-in tile service</ows:Title><ows:ServiceType>OGC WMTS'
            '</ows:ServiceType><ows:ServiceTypeVersion>1.0.0</ows:ServiceTypeVersion></ows:ServiceIdentification>\n'
            '<ows:OperationsMetadata><ows:Operation name="GetCapabilities">%s</ows:Operation>'
            '<ows:Operation name="GetTile">%s</ows:Operation></ows:OperationsMetadata>\n<Contents>\n%s'
            '<TileMatrixSet><ows:Identifier>%s</ows:Identifier><ows:SupportedCRS>urn:ogc:def:crs:OGC:1.3:CRS84'
            '</ows:SupportedCRS>\n%s</TileMatrixSet>\n</Contents>\n<ServiceMetadataURL xlink:href="%s/1.0.0/'
            'WMTSCapabilities.xml"/>\n</Capabilities>\n' % (dcp, dcp, layers, TMS, matrices, base)).encode()


def ows_exception(code, text, ns="http://www.opengis.net/ows/1.1"):
    return ('<?xml version="1.0" encoding="UTF-8"?>\n<ows:ExceptionReport xmlns:ows="%s" '
            'version="1.1.0"><ows:Exception exceptionCode="%s"><ows:ExceptionText>%s</ows:ExceptionText>'
            '</ows:Exception></ows:ExceptionReport>\n' % (ns, code, escape(text))).encode()


def local(name):
    """The name without its namespace, in either form: "{uri}name" or "prefix:name"."""
    return name.rsplit("}", 1)[-1].rsplit(":", 1)[-1]


def set_properties(feature, properties, schema, version):
    """Sets (name, element) pairs on a GeoJSON feature of the places layer: an element holding a
    GML point sets the geometry, others set the attribute of that name, typed as in schema."""
    for name, value in properties:
        name = local(name or "")
        point = value.find(".//" + GML + "Point") if value is not None else None
        if name == "boundedBy":
            continue
        if point is not None:
            text = point.findtext(GML + "coordinates") or point.findtext(GML + "pos") or ""
            xy = [float(v) for v in re.split(r"[\s,]+", text.strip())[:2]]
            # WFS 1.1.0 and URN names put latitude first in EPSG:4326, as MapServer's answers do.
            if version != "1.0.0" or "urn:" in point.get("srsName", ""):
                xy.reverse()
            feature["geometry"] = {"type": "Point", "coordinates": xy}
        elif name in schema and name != "id":
            text = (value.text or "").strip() if value is not None else ""
            feature["properties"][name] = float(text) if isinstance(schema[name], float) else text
        else:
            raise ValueError("The places layer has no property " + name)


def feature_ids(action):
    """The ids of the features that a FeatureId (or GmlObjectId) filter names, from "places.N"."""
    found = list(action.find(OGC + "Filter") if action.find(OGC + "Filter") is not None else [])
    ids = [e.get("fid") or e.get(GML + "id") for e in found if e.tag in (OGC + "FeatureId", OGC + "GmlObjectId")]
    if not ids or len(ids) < len(found):
        raise ValueError("Only FeatureId filters are served here")
    return {int(fid.rsplit(".", 1)[-1]) for fid in ids if fid.rsplit(".", 1)[-1].isdigit()}


def transaction(body):
    """WFS-T on the places layer: applies the Insert, Update and Delete actions of a Transaction,
    all or none, to this run's copy of the layer (RUN) and answers as WFS 1.0.0 or 1.1.0 does."""
    try:
        doc = ET.fromstring(body)
    except ET.ParseError as e:
        return 400, "text/xml", ows_exception("InvalidRequest", "Not XML: %s" % e, "http://www.opengis.net/ows")
    version = doc.get("version", "1.1.0")
    inserted, updated, deleted = [], 0, 0
    with RUN_LOCK:
        with open(RUN if os.path.exists(RUN) else os.path.join(HERE, "data", "places.geojson"), encoding="utf-8") as f:
            data = json.load(f)
        features = data["features"]
        schema = features[0]["properties"] if features else {"name": "", "country": "", "span": 0.0}
        try:
            for action in doc:
                kind = local(action.tag)
                # Inserted features may come as the gml:featureMember elements that GetFeature gave.
                items = [m for e in action for m in (list(e) if local(e.tag) == "featureMember" else [e])]
                typenames = [local(e.tag) for e in items] if kind == "Insert" else [local(action.get("typeName", ""))]
                if kind != "LockId" and set(typenames) != {"places"}:
                    raise ValueError("Transactions are served for the places layer only")
                if kind == "Insert":
                    for item in items:
                        fid = max([f["id"] for f in features] or [0]) + 1
                        feature = {"type": "Feature", "id": fid, "properties": {"id": fid}, "geometry": None}
                        set_properties(feature, [(e.tag, e) for e in item], schema, version)
                        if not feature["geometry"]:
                            raise ValueError("An inserted place needs a point")
                        features.append(feature)
                        inserted.append(feature["id"])
                elif kind == "Update":
                    ids = feature_ids(action)
                    properties = [(p.findtext(WFS + "Name"), p.find(WFS + "Value")) for p in action.findall(WFS + "Property")]
                    for feature in features:
                        if feature["id"] in ids:
                            set_properties(feature, properties, schema, version)
                            updated += 1
                elif kind == "Delete":
                    ids = feature_ids(action)
                    deleted += sum(1 for f in features if f["id"] in ids)
                    features[:] = [f for f in features if f["id"] not in ids]
                elif kind != "LockId":
                    raise ValueError("Unsupported transaction action " + kind)
        except ValueError as e:
            if version == "1.0.0":
                return 200, "text/xml", ('<?xml version="1.0" encoding="UTF-8"?>\n<wfs:WFS_TransactionResponse version="1.0.0" '
                                         'xmlns:wfs="http://www.opengis.net/wfs"><wfs:TransactionResult><wfs:Status><wfs:FAILED/>'
                                         '</wfs:Status><wfs:Message>%s</wfs:Message></wfs:TransactionResult>'
                                         '</wfs:WFS_TransactionResponse>\n' % escape(str(e))).encode()
            return 200, "text/xml", ows_exception("InvalidParameterValue", str(e), "http://www.opengis.net/ows")
        os.makedirs(os.path.dirname(RUN), exist_ok=True)
        with open(RUN, "w", encoding="utf-8") as f:
            json.dump(data, f)
    ids = ['<ogc:FeatureId fid="places.%d"/>' % i for i in inserted]
    if version == "1.0.0":
        text = ('<wfs:WFS_TransactionResponse version="1.0.0" xmlns:wfs="http://www.opengis.net/wfs" '
                'xmlns:ogc="http://www.opengis.net/ogc">%s<wfs:TransactionResult><wfs:Status><wfs:SUCCESS/>'
                '</wfs:Status></wfs:TransactionResult></wfs:WFS_TransactionResponse>'
                % ("<wfs:InsertResult>%s</wfs:InsertResult>" % "".join(ids) if ids else ""))
    else:
        text = ('<wfs:TransactionResponse version="1.1.0" xmlns:wfs="http://www.opengis.net/wfs" '
                'xmlns:ogc="http://www.opengis.net/ogc"><wfs:TransactionSummary><wfs:totalInserted>%d</wfs:totalInserted>'
                '<wfs:totalUpdated>%d</wfs:totalUpdated><wfs:totalDeleted>%d</wfs:totalDeleted></wfs:TransactionSummary>'
                '%s</wfs:TransactionResponse>' % (len(inserted), updated, deleted, "<wfs:InsertResults>%s</wfs:InsertResults>"
                                                  % "".join("<wfs:Feature>%s</wfs:Feature>" % i for i in ids) if ids else ""))
    return 200, "text/xml", ('<?xml version="1.0" encoding="UTF-8"?>\n%s\n' % text).encode()


def make_elevation(path):
    """Writes a 1-degree ASCII grid: heights on the land polygons of land.geojson, depths elsewhere."""
    with open(os.path.join(HERE, "data", "land.geojson"), encoding="utf-8") as f:
        rings = [feat["geometry"]["coordinates"][0] for feat in json.load(f)["features"]]

    def inside(x, y):
        hit = False
        for ring in rings:
            for (x1, y1), (x2, y2) in zip(ring, ring[1:]):
                if (y1 > y) != (y2 > y) and x < x1 + (y - y1) * (x2 - x1) / (y2 - y1):
                    hit = not hit
        return hit

    rows = []
    for r in range(180):
        y = 89.5 - r
        row = []
        for c in range(360):
            x = -179.5 + c
            wave = math.sin(math.radians(x * 3)) * math.cos(math.radians(y * 4))
            row.append(int(800 + 700 * wave) if inside(x, y) else int(-3000 - 2000 * wave))
        rows.append(" ".join(map(str, row)))
    with open(path, "w") as f:
        f.write("ncols 360\nnrows 180\nxllcorner -180\nyllcorner -90\ncellsize 1\nNODATA_value -9999\n")
        f.write("\n".join(rows) + "\n")


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # keep-alive and "Expect: 100-continue", as .NET clients send

    def do_GET(self):
        self.route(b"")

    def do_POST(self):
        self.route(self.rfile.read(int(self.headers.get("Content-Length") or 0)))

    def reply(self, status, ctype, data):
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def route(self, body):
        url = urlsplit(self.path)
        path, query = url.path, url.query
        args = {k.lower(): v for k, v in parse_qsl(query)}
        if path in ("/wfs", "/ows") and self.command == "POST" and re.search(rb"^\s*(<\?xml[^>]*\?>\s*)?<(\w+:)?Transaction\b", body):
            return self.reply(*transaction(body))
        if path in ("/wms", "/wfs", "/wcs", "/ows"):
            return self.reply(*mapserv(query, self.command, body, self.headers.get("Content-Type", ""), path))
        if path == "/wmts" or path.startswith("/wmts/"):
            return self.wmts(path, args)
        m = re.search(r"/tiles/([rah])([0-3]*)\.(png|jpeg)$", path)
        if m:
            style = {"r": "hillshade" if args.get("shading") == "hill" else "road", "a": "aerial", "h": "hybrid"}[m.group(1)]
            return self.reply(*draw(style, "EPSG:3857", mercator_tile(*quadkey_tile(m.group(2)))))
        if path.endswith("/legacyservice/search.ashx"):
            return self.geocoder(body.decode("utf-8") if self.command == "POST" else query)
        m = re.search(r"/(aerial|png)\.maps\.yimg\.com/(tile|png)$", path)
        if m and {"x", "y", "z"} <= set(args):
            style = {"a": "aerial", "h": "overlay"}.get(args.get("t"), "road")
            return self.reply(*draw(style, "EPSG:3857", yahoo_tile(int(args["x"]), int(args["y"]), int(args["z"]))))
        if path.endswith("/mapagent.fcgi"):
            return self.mapagent(args)
        if path.endswith("/Gaia/GaiaOnlineData.xml"):
            with open(os.path.join(HERE, "GaiaOnlineData.xml"), "rb") as f:
                return self.reply(200, "text/xml", f.read())
        m = re.search(r"/(\d+)/(\d+)/(\d+)\.png$", path)
        if m:
            z, x, y = map(int, m.groups())
            return self.reply(*draw("road", "EPSG:3857", mercator_tile(x, y, z)))
        self.reply(404, "text/plain", ("No stand-in answers " + self.path + "\n").encode())

    def geocoder(self, form):
        fields = dict(part.split("=", 1) for part in form.split("&") if "=" in part)
        address = unquote_plus(fields.get("b", ""))
        box = geocode(address) if address.strip() else None
        if box:
            page = "<html><body><script>map.SetViewport(%.7f,%.7f,%.7f,%.7f);</script></body></html>\n" % box
        else:
            page = ('<html><body><span id="ErrorPanel" class="errorText">No results were found for %s.</span>'
                    '</body></html>\n' % address.replace("<", "&lt;"))
        self.reply(200, "text/html; charset=utf-8", page.encode("utf-8"))

    def wmts(self, path, args):
        base = "http://127.0.0.1:%d/wmts" % PORT
        rest = [p for p in path.split("/")[2:] if p]
        if rest == ["1.0.0", "WMTSCapabilities.xml"] or (not rest and args.get("request", "").lower() == "getcapabilities"):
            return self.reply(200, "text/xml", wmts_capabilities(base))
        if rest and len(rest) >= 5:
            layer, tms, level, row, last = rest[0], rest[-4], rest[-3], rest[-2], rest[-1]
            col, _, ext = last.partition(".")
            mime = "image/jpeg" if ext in ("jpg", "jpeg") else "image/" + ext
        elif not rest and args.get("request", "").lower() == "gettile":
            layer, tms, level = args.get("layer"), args.get("tilematrixset"), args.get("tilematrix", "")
            row, col, mime = args.get("tilerow", ""), args.get("tilecol", ""), args.get("format", "image/png")
        else:
            return self.reply(400, "text/xml", ows_exception("OperationNotSupported", "Unknown WMTS request"))
        if layer not in STYLES:
            return self.reply(400, "text/xml", ows_exception("InvalidParameterValue", "Unknown layer %s" % layer))
        if tms != TMS or not all(v.isdigit() for v in (level, row, col)) or int(level) >= LEVELS:
            return self.reply(400, "text/xml", ows_exception("InvalidParameterValue", "Unknown tile matrix"))
        z, r, c = int(level), int(row), int(col)
        if r >= 1 << z or c >= 2 << z:
            return self.reply(400, "text/xml", ows_exception("TileOutOfRange", "Tile row or column out of range"))
        self.reply(*draw(layer, "EPSG:4326", wmts_tile(z, r, c), fmt=mime))

    def mapagent(self, args):
        operation = args.get("operation", "").upper()
        library = sorted(n for n in os.listdir(HERE) if n.endswith(".MapDefinition"))
        if operation == "ENUMERATERESOURCES":
            kind = "." + args.get("type", "") if args.get("type") else ""
            docs = "".join("<ResourceDocument><ResourceId>Library://Stubs/%s</ResourceId><Depth>1</Depth></ResourceDocument>"
                           % n for n in library if n.endswith(kind))
            return self.reply(200, "text/xml", ('<?xml version="1.0" encoding="UTF-8"?>\n<ResourceList>%s</ResourceList>\n'
                                                % docs).encode())
        name = (args.get("resourceid") or args.get("mapdefinition") or "").rsplit("/", 1)[-1]
        if name not in library:
            return self.reply(404, "text/plain", b"Resource not found\n")
        with open(os.path.join(HERE, name), "rb") as f:
            content = f.read()
        if operation == "GETRESOURCECONTENT":
            return self.reply(200, "text/xml", content)
        if operation == "GETMAPIMAGE":
            doc = ET.fromstring(content)
            srs = "EPSG:" + re.findall(r'AUTHORITY\["EPSG","(\d+)"\]', doc.findtext("CoordinateSystem"))[-1]
            # The first map layer is drawn on top, so the WMS gets them in reverse order.
            layers = ",".join(reversed([layer.findtext("Name") for layer in doc.iter("MapLayer")]))
            width, height = int(args["setdisplaywidth"]), int(args["setdisplayheight"])
            # Map units are degrees: one pixel is 0.0254 / dpi metres on paper times the scale, on
            # the ground, and a degree 111319.49 metres, as the map agent client takes it.
            step = float(args["setviewscale"]) * 0.0254 / float(args.get("setdisplaydpi", 96)) * DEG_PER_M
            cx, cy = float(args["setviewcenterx"]), float(args["setviewcentery"])
            bbox = (cx - width * step / 2, cy - height * step / 2, cx + width * step / 2, cy + height * step / 2)
            fmt = "image/jpeg" if args.get("format", "PNG").upper() in ("JPG", "JPEG") else "image/png"
            return self.reply(*draw(layers, srs, bbox, width, height, fmt, "0x" + doc.findtext("BackgroundColor")[-6:]))
        self.reply(400, "text/plain", ("Unknown operation " + operation + "\n").encode())


def main():
    if os.path.exists(RUN):
        os.remove(RUN)
    grid = os.path.join(HERE, "data", "elevation.asc")
    if not os.path.exists(grid):
        make_elevation(grid)
    server = ThreadingHTTPServer(("127.0.0.1", PORT), Handler)
    print("Stand-in services on http://127.0.0.1:%d/" % PORT, file=sys.stderr, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
