# Stand-in for Ollama's server: answers POST /api/generate by echoing the prompt back.
import json
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path != "/api/generate":
            return self.send_error(404)
        body = json.loads(self.rfile.read(int(self.headers["Content-Length"])))
        answer = "You asked: " + body["prompt"]
        if body.get("stream", True):
            words = answer.split(" ")
            parts = [{"response": w + " ", "done": False} for w in words[:-1]]
            parts.append({"response": words[-1], "done": True})
        else:
            parts = [{"response": answer, "done": True}]
        out = "".join(json.dumps(dict(p, model=body["model"])) + "\n" for p in parts)
        self.send_response(200)
        self.send_header("Content-Type", "application/x-ndjson")
        self.end_headers()
        self.wfile.write(out.encode())


HTTPServer(("127.0.0.1", 11434), Handler).serve_forever()
