#!/usr/bin/env bash
# Stand-in for the Azure Cosmos DB account: starts the npm package @vercel/cosmosdb-server in memory
# over HTTPS on 127.0.0.1:8081, runs the command it is given against it, then stops the server.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
cd "$here"
[ -d node_modules ] || npm ci --silent
[ -f cert.pem ] || openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
    -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" -keyout key.pem -out cert.pem 2>/dev/null
# The package answers no query-plan request, which the SDK sends before each SQL query; its
# collections are one partition, so the plan is that the server runs the whole query.
node -e 'const fs = require("fs");
const server = require("@vercel/cosmosdb-server").createHttpsServer({ cert: fs.readFileSync("cert.pem"), key: fs.readFileSync("key.pem") });
const [handle] = server.listeners("request");
server.removeAllListeners("request").on("request", (req, res) => req.headers["x-ms-cosmos-is-query-plan-request"]
    ? res.writeHead(200, { "Content-Type": "application/json" }).end(JSON.stringify({ partitionedQueryExecutionInfoVersion: 2,
        queryInfo: { distinctType: "None", orderBy: [], orderByExpressions: [], groupByExpressions: [], aggregates: [], rewrittenQuery: "" },
        queryRanges: [{ min: "", max: "FF", isMinInclusive: true, isMaxInclusive: false }] }))
    : handle(req, res)).listen(8081, "127.0.0.1");' &
server=$!
trap 'kill $server' EXIT
until curl -s --cacert cert.pem -o /dev/null https://127.0.0.1:8081/; do sleep 0.2; done
cd - >/dev/null
# The SDK signs each request with the key, so it must be base64; the server checks none.
EVENTDB_ENDPOINT=https://127.0.0.1:8081/ EVENTDB_AUTHKEY=c3RhbmQtaW4ta2V5 SSL_CERT_FILE="$here/cert.pem" "$@"
