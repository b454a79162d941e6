# Stand-in for the two outside sites that GetSerchInfo asks: the search site (search.php) and the
# BT file-list service (req_subBT). It is reached as an HTTP proxy and answers from its own table.
import json, re, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

# info hash, title, file names
TORRENTS = [
    ("3f786850e387550fdab836ed7e6dc881de23001b", "月光 Story", ["cover.jpg", "story.mkv"]),
    ("89e6c98d92887913cadf06b2adb97f26cde4849b", "Live 月光 Concert", ["concert.mp4"]),
    ("2b66fd261ee5c6cfc8de7fa466bab600bcfe4f69", "Books", ["readme.txt"]),
]


class Sites(BaseHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def do_GET(self):
        url = urlsplit(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        if url.path.endswith("/search.php"):
            word = query.get("keyword", "")
            rows = "".join('<tr><td><a href="show.php?hash=%s" target="_blank">\n%s</a></td></tr>' % (
                hash, re.sub(re.escape(word), lambda m: '<span class="keyword">%s</span>' % m.group(0), title, flags=re.I))
                for hash, title, files in TORRENTS if word.lower() in title.lower())
            body = "<html><body><table><tbody>%s</tbody></table></body></html>" % rows
        else:
            hash = re.search("/info_hash/([^/]*)/", url.path).group(1).lower()
            files = [f for h, t, fs in TORRENTS if h == hash for f in fs]
            videos = [{"index": i, "name": f} for i, f in enumerate(files) if f.endswith((".mkv", ".mp4", ".avi"))]
            body = "%s(%s)" % (query.get("jsonp", ""), json.dumps(videos, ensure_ascii=False))
        data = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Sites)
print(server.server_port, flush=True)
server.serve_forever()
