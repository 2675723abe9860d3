#!/usr/bin/python3
"""SQL Server stand-in (stubs/SqlServer): SQL Server is not on these machines and no served package replaces it.

A small TDS 7.x server on 127.0.0.1 that hands every statement to a PostgreSQL server: the T-SQL is turned into
PostgreSQL's dialect by sqlglot (Debian's python3-sqlglot), plus the few rewrites the callers' statements need
(OUTPUT clauses, T-SQL DDL types). It speaks what Microsoft.Data.SqlClient (EF Core), System.Data.SqlClient and
Mono's System.Data.SqlClient need: PRELOGIN without encryption, LOGIN7 checked against the user and password it is
started with, SQL batches, RPC (sp_executesql and stored procedures by name with output parameters and a return
value; inline table functions), bulk copy (SqlBulkCopy), result sets, errors as ERROR tokens, transactions, and
MARS (SMP) framing. Every result comes from the data
in PostgreSQL; nothing is canned.

Start:  /usr/bin/python3 stubs/SqlServer/sqlserver.py [port] --user sa --password <pw>
            [--load <Database>=<T-SQL script>]... [--pg <libpq DSN>]
Port 0 takes a free port; the line "listening on 127.0.0.1:<port>" names the port it listens on.
Without --pg it runs a private PostgreSQL cluster (initdb in a temp folder, Unix socket only; as root it runs
the cluster as the postgres user). T-SQL scripts are split on GO lines.
"""
import argparse, datetime, decimal, os, re, shutil, socket, socketserver, struct, subprocess, sys, tempfile, threading, uuid
import psycopg2, psycopg2.extras, sqlglot
from sqlglot import exp

psycopg2.extras.register_uuid()
ARGS = None
CASE = {}                 # lower-case identifier -> spelling in the scripts and statements, for result column names
PROCS = {}                # object_key of a procedure -> (parameters, body)
FUNCS = {}                # object_key of an inline table function -> (parameter names, SELECT)
LOCK = threading.Lock()

# ---------------------------------------------------------------- PostgreSQL
def start_cluster():
    """A private PostgreSQL cluster in a temp folder, on a Unix socket there; it ends with the stand-in (as root it runs
    as the postgres user; PR_SET_PDEATHSIG stops it too if the stand-in is killed)."""
    import atexit, ctypes, pwd, signal, time
    root = tempfile.mkdtemp(prefix="sqlserver-standin-")
    data = os.path.join(root, "data")
    bindir = sorted(os.path.join("/usr/lib/postgresql", v, "bin") for v in os.listdir("/usr/lib/postgresql"))[-1]
    user = pwd.getpwnam("postgres") if os.geteuid() == 0 else None
    if user: os.chown(root, user.pw_uid, user.pw_gid)
    def child():
        if user: os.setgid(user.pw_gid); os.setuid(user.pw_uid)
        ctypes.CDLL(None).prctl(1, signal.SIGTERM)
    subprocess.run([bindir + "/initdb", "-D", data, "-A", "trust", "-U", "postgres", "-E", "UTF8"], check=True,
                   stdout=subprocess.DEVNULL, preexec_fn=child, cwd=root)
    log = open(os.path.join(root, "log"), "w")
    server = subprocess.Popen([bindir + "/postgres", "-D", data, "-c", "listen_addresses=", "-c", "unix_socket_directories=" + root,
                               "-c", "fsync=off"], stdout=log, stderr=log, preexec_fn=child, cwd=root)
    def stop():
        server.send_signal(signal.SIGINT); server.wait(); shutil.rmtree(root, True)
    atexit.register(stop)
    dsn = "host=%s user=postgres" % root
    while True:                   # ready when it takes a connection (its socket is there before it is ready)
        try:
            psycopg2.connect(dsn + " dbname=postgres").close(); return dsn
        except psycopg2.OperationalError:
            if server.poll() is not None: sys.exit("PostgreSQL did not start: " + open(os.path.join(root, "log")).read())
            time.sleep(0.1)

def pg_connect(database, create=False):
    """A connection to the database of that name; only --load and --database create one, as logins to other
    databases fail (error 4060)."""
    dsn = "%s dbname=%s" % (ARGS.pg, database.lower())
    try:
        con = psycopg2.connect(dsn)
    except psycopg2.OperationalError:
        if not create: raise
        admin = psycopg2.connect("%s dbname=postgres" % ARGS.pg)
        admin.autocommit = True
        with LOCK:
            try:
                admin.cursor().execute('CREATE DATABASE "%s"' % database.lower())
            except psycopg2.errors.DuplicateDatabase:
                pass
        admin.close()
        con = psycopg2.connect(dsn)
        con.cursor().execute("CREATE SCHEMA IF NOT EXISTS dbo")
        con.commit()
    con.autocommit = True
    con.cursor().execute("SET search_path TO dbo, public")      # unqualified names are dbo's, as in SQL Server
    return con

# ---------------------------------------------------------------- T-SQL -> PostgreSQL
STRINGS = r"N?'(?:[^']|'')*'"

def outside_strings(sql, fn):
    """Apply fn to the parts of sql that are not string literals."""
    parts = re.split("(%s)" % STRINGS, sql)
    return "".join(p if i % 2 else fn(p) for i, p in enumerate(parts))

TOKENS = re.compile(r"(N?'(?:[^']|'')*')|(--[^\n]*)|\b(BEGIN\s+TRAN\w*|END\s+TRAN\w*)\b|\b(BEGIN|CASE)\b|\b(END)\b|(\()|(\))|(;)|\b(\w+)\b", re.I)

def scan(sql):
    """(match, depth before it) for the words, brackets and semicolons of sql outside strings and comments;
    BEGIN...END and CASE...END nest like brackets."""
    depth = 0
    for m in TOKENS.finditer(sql):
        if m.group(1) or m.group(2): continue
        if m.group(5) or m.group(7): depth -= 1
        yield m, depth
        if m.group(4) or m.group(6): depth += 1

OPENERS = {"SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "SET", "EXEC", "EXECUTE", "IF", "RETURN", "COMMIT", "ROLLBACK", "BEGIN", "MERGE"}

def split_statements(sql):
    """Statements end at a semicolon, or where a line starts with another statement (T-SQL needs no semicolons:
    EF6 sends 'INSERT ... VALUES (...)' and 'SELECT ... scope_identity()' on separate lines)."""
    out, start = [], 0
    for m, depth in scan(sql):
        if depth: continue
        if m.group(8):
            out.append(sql[start:m.start()]); start = m.end(); continue
        w = m.group(3) or m.group(4) or m.group(9)
        w = w.split()[0].upper() if w else ""
        cur = sql[start:m.start()]
        if w not in OPENERS or not cur.strip() or not re.search(r"\n[ \t]*$", cur): continue
        head = word(cur.strip())
        if w == "SELECT" and (head == "INSERT" and not re.search(r"\bVALUES\b", cur, re.I) or head == "WITH"
                              or re.search(r"\b(UNION|ALL|EXCEPT|INTERSECT)\s*$", cur, re.I)): continue
        if w == "SET" and not re.match(r"SET\s+(@|NOCOUNT|XACT_ABORT|ANSI_|TRANSACTION|IMPLICIT_|QUOTED_|ARITHABORT|CONCAT_|LANGUAGE|DATEFORMAT|LOCK_TIMEOUT|TEXTSIZE|NUMERIC_)", sql[m.start():], re.I): continue
        if head in ("IF", "ELSE", "WHILE"): continue      # an IF's statement follows it on the next line
        out.append(cur); start = m.start()
    out.append(sql[start:])
    return [s.strip() for s in out if s.strip()]

def batch_statements(sql):
    """A batch's statements; CREATE PROCEDURE or FUNCTION is a batch of its own, semicolons included."""
    return [sql] if re.match(r"\s*CREATE\s+(PROC|FUNCTION)", sql, re.I) else split_statements(sql)

STATEMENT = {"BEGIN", "RETURN", "SET", "SELECT", "INSERT", "UPDATE", "DELETE", "EXEC", "EXECUTE", "RAISERROR", "THROW", "IF", "DECLARE", "PRINT", "WITH"}

def split_if(s):
    """IF <condition> <statement or BEGIN...END> [ELSE <...>] -> (condition, then, else)."""
    cond_end = then_end = None
    for m, depth in scan(s):
        if m.start() == 0: continue
        w = (m.group(4) or m.group(9) or "").upper()
        if cond_end is None:
            if depth == 0 and (w in STATEMENT or m.group(3)): cond_end = m.start()
        elif depth == 0 and w == "ELSE":
            then_end = m.start(); break
    then = s[cond_end:then_end].strip()
    return s[2:cond_end].strip(), then, (s[then_end + 4:].strip() if then_end else None)

def block(s):
    m = re.match(r"BEGIN\b(?!\s+TRAN)(.*)\bEND\s*$", s, re.I | re.S)
    return m.group(1) if m else s

TYPES = [(r"\bn?varchar\s*\(\s*max\s*\)", "text"), (r"\bvarbinary\s*\(\s*max\s*\)|\bvarbinary\s*\(\s*\d+\s*\)|\bimage\b", "bytea"),
         (r"\bnvarchar\b", "varchar"), (r"\bnchar\b", "char"), (r"\bntext\b", "text"), (r"\buniqueidentifier\b", "uuid"),
         (r"\bdatetime2(\s*\(\s*\d+\s*\))?|\bdatetime\b|\bsmalldatetime\b", "timestamp"), (r"\bbit\b", "boolean"),
         (r"\btinyint\b", "smallint"), (r"\bfloat\b", "double precision"), (r"\bnew(sequential)?id\s*\(\s*\)", "gen_random_uuid()"),
         (r"\bgetdate\s*\(\s*\)|\bsysdatetime\s*\(\s*\)", "localtimestamp"), (r"\bIDENTITY(\s*\(\s*\d+\s*,\s*\d+\s*\))?", "GENERATED BY DEFAULT AS IDENTITY")]

def ddl(sql):
    """CREATE SCHEMA/TABLE/INDEX in T-SQL to PostgreSQL (sqlglot 10 does not parse T-SQL DDL)."""
    def fix(s):
        s = re.sub(r"\[([^\]]+)\]", lambda m: (CASE.setdefault(m.group(1).lower(), m.group(1)), '"%s"' % m.group(1).lower())[1], s)
        s = re.sub(r"^(CREATE\s+(?:UNIQUE\s+)?(?:NONCLUSTERED\s+|CLUSTERED\s+)?INDEX)\s+\S+\s+ON", r"\1 ON", s, flags=re.I)
        s = re.sub(r"\b(NON)?CLUSTERED\b", "", s, flags=re.I)
        for a, b in TYPES:
            s = re.sub(a, b, s, flags=re.I)
        return s
    return outside_strings(sql, fix).replace("N'", "'")

def stringy(e):
    while isinstance(e, (exp.Add, exp.DPipe, exp.Paren)): e = e.this
    return (isinstance(e, exp.Literal) and e.is_string) or \
        (isinstance(e, exp.Cast) and e.to.this in (exp.DataType.Type.NVARCHAR, exp.DataType.Type.VARCHAR, exp.DataType.Type.TEXT, exp.DataType.Type.NCHAR, exp.DataType.Type.CHAR))

def placeholders(sql):
    """@names outside strings as __prm_ names, which sqlglot keeps as identifiers (psycopg2 placeholders at the end)."""
    return outside_strings(sql, lambda s: re.sub(r"(?<![@\w])@(\w+)", lambda v: "__prm_" + v.group(1).lower(), s))

def tsql_to_pg(sql):
    """One T-SQL DML statement to PostgreSQL; @names become psycopg2 placeholders, OUTPUT becomes RETURNING."""
    returning = None
    m = re.search(r"\bOUTPUT\s+(.+?)(?=\s+(VALUES|WHERE|SELECT|FROM|DEFAULT)\b|\s*$)", sql, re.I | re.S)
    if m and re.match(r"\s*(INSERT|UPDATE|DELETE)\b", sql, re.I):
        returning = re.sub(r"\b(INSERTED|DELETED)\.", "", m.group(1), flags=re.I)
        sql = sql[:m.start()] + sql[m.end():]
    paging = ""
    m = re.search(r"\bOFFSET\s+(@?\w+)\s+ROWS?(?:\s+FETCH\s+(?:NEXT|FIRST)\s+(@?\w+)\s+ROWS?\s+ONLY)?\s*$", sql, re.I)
    if m:                         # sqlglot 10 takes only numbers there: the trailing paging is put back as LIMIT/OFFSET
        paging = (" LIMIT %s" % m.group(2) if m.group(2) else "") + " OFFSET %s" % m.group(1)
        paging = placeholders(paging)
        sql = sql[:m.start()]
    sql = placeholders(sql)
    tree = sqlglot.parse_one(sql, read="tsql")
    if returning:
        ret = sqlglot.parse_one("SELECT " + placeholders(returning), read="tsql")
    for t in [tree] + ([ret] if returning else []):
        for i in t.find_all(exp.Identifier):
            if not i.this.startswith("__prm_"):
                CASE.setdefault(i.this.lower(), i.this)
                i.set("this", i.this.lower()); i.set("quoted", True)
        for n in list(t.find_all(exp.National)):      # N'..' is text, not PostgreSQL's blank-padded char
            n.replace(n.this)
        for a in list(t.find_all(exp.Add)):            # '+' on strings is PostgreSQL's '||'
            if any(stringy(x) for x in (a.this, a.expression)):
                a.replace(exp.DPipe(this=a.this, expression=a.expression))
        for c in list(t.find_all(exp.Count)):          # T-SQL's COUNT is int, PostgreSQL's bigint
            c.replace(exp.Cast(this=c.copy(), to=exp.DataType.build("int")))
        for f in t.find_all(exp.Anonymous):
            if str(f.this).upper() in ("NEWID", "NEWSEQUENTIALID"):
                f.replace(exp.Anonymous(this="gen_random_uuid", expressions=[]))
    out = tree.sql("postgres") + paging
    if returning:
        out += " RETURNING " + ret.sql("postgres")[len("SELECT "):]
    out = out.replace("%", "%%").replace("CURRENT_TIMESTAMP", "LOCALTIMESTAMP")
    return re.sub(r'"?__prm_(\w+)"?', lambda v: "%%(%s)s" % v.group(1), out)

def object_key(database, name):
    """A procedure's or function's key: (database, schema.name) in lower case without brackets; an unqualified name
    is dbo's, as in SQL Server."""
    name = re.sub(r"[\[\]]", "", name).lower()
    return database.lower(), name if "." in name else "dbo." + name

def pg_name(name):
    """[Schema].[Table] as PostgreSQL's quoted lower-case name."""
    return ".".join('"%s"' % p.strip("[]").lower() for p in name.split("."))

def trace(*what):
    """Errors go to stderr; with SQLSERVER_STANDIN_TRACE=<file>, every statement as PostgreSQL runs it goes there too."""
    path = os.environ.get("SQLSERVER_STANDIN_TRACE")
    if path:
        with open(path, "a") as f: print(*what, file=f)
    elif what[0].startswith("error"):
        print(*what, file=sys.stderr, flush=True)

# ---------------------------------------------------------------- TDS values
COLLATION = b"\x09\x04\xd0\x00\x34"
def bvar(s): return bytes([len(s)]) + s.encode("utf-16-le")
def usvar(s): return struct.pack("<H", len(s)) + s.encode("utf-16-le")

class SqlError(Exception):
    def __init__(self, msg, number=50000, cls=16, state=1):
        super().__init__(msg); self.number, self.cls, self.state = number, cls, state

def column_type(oid, values, tds):
    """TYPE_INFO for a PostgreSQL column and a function writing one value."""
    if oid == 16: return b"\x68\x01", lambda v: b"\x00" if v is None else b"\x01" + bytes([1 if v else 0])
    for o, n, f in ((21, 2, "<h"), (23, 4, "<i"), (20, 8, "<q"), (26, 4, "<I")):
        if oid == o: return b"\x26" + bytes([n]), lambda v, n=n, f=f: b"\x00" if v is None else bytes([n]) + struct.pack(f, v)
    if oid in (700, 701):
        n = 4 if oid == 700 else 8
        return b"\x6d" + bytes([n]), lambda v: b"\x00" if v is None else bytes([n]) + struct.pack("<f" if n == 4 else "<d", v)
    if oid == 1700:
        scale = max([-v.as_tuple().exponent for v in values if v is not None and v.is_finite()] + [0])
        scale = min(scale, 18)
        def dec(v):
            if v is None: return b"\x00"
            i = int(v.scaleb(scale).to_integral_value())
            return b"\x11" + (b"\x01" if i >= 0 else b"\x00") + abs(i).to_bytes(16, "little")
        return b"\x6a\x11\x26" + bytes([scale]), dec
    if oid == 2950: return b"\x24\x10", lambda v: b"\x00" if v is None else b"\x10" + v.bytes_le
    if oid in (1114, 1184):
        def local(v): return v.astimezone().replace(tzinfo=None) if v.tzinfo else v
        if tds >= 0x73000000:
            def dt2(v):
                if v is None: return b"\x00"
                v = local(v); t = (v - v.replace(hour=0, minute=0, second=0, microsecond=0))
                ticks = (t.days * 86400 + t.seconds) * 10000000 + t.microseconds * 10
                return b"\x08" + ticks.to_bytes(5, "little") + (v.date() - datetime.date(1, 1, 1)).days.to_bytes(3, "little")
            return b"\x2a\x07", dt2
        def dt(v):
            if v is None: return b"\x00"
            v = local(v); d = v - datetime.datetime(1900, 1, 1)
            return b"\x08" + struct.pack("<iI", d.days, round((d.seconds + d.microseconds / 1e6) * 300))
        return b"\x6f\x08", dt
    if oid == 1082 and tds >= 0x73000000:
        return b"\x28", lambda v: b"\x00" if v is None else b"\x03" + (v - datetime.date(1, 1, 1)).days.to_bytes(3, "little")
    if oid == 17:
        if all(v is None or len(v) <= 8000 for v in values):
            return b"\xa5\x40\x1f", lambda v: b"\xff\xff" if v is None else struct.pack("<H", len(v)) + bytes(v)
        return b"\xa5\xff\xff", lambda v: plp(None if v is None else bytes(v))
    conv = (lambda v: v.isoformat()) if oid in (1082, 1083) else str
    if all(v is None or len(conv(v)) <= 4000 for v in values):
        return b"\xe7\x40\x1f" + COLLATION, lambda v: b"\xff\xff" if v is None else varbytes(conv(v).encode("utf-16-le"))
    return b"\xe7\xff\xff" + COLLATION, lambda v: plp(None if v is None else conv(v).encode("utf-16-le"))

OID_OF_TYPE = {0x68: 16, 0x32: 16, 0x6d: 701, 0x3e: 701, 0x3b: 700, 0x6a: 1700, 0x6c: 1700, 0x24: 2950, 0x6f: 1114, 0x3d: 1114,
               0x2a: 1114, 0x28: 1082, 0xa5: 17, 0xad: 17, 0x30: 21, 0x34: 21, 0x38: 23, 0x7f: 20}

def return_value(ordinal, name, info, v, tds):
    """A RETURNVALUE token: an OUTPUT parameter's value, typed as the caller declared the parameter."""
    oid = {1: 21, 2: 21, 4: 23, 8: 20}[info["len"]] if info["t"] == 0x26 else OID_OF_TYPE.get(info["t"], 25)
    ti, w = column_type(oid, [v], tds)
    return b"\xac" + struct.pack("<H", ordinal) + bvar(name) + b"\x01" + struct.pack("<IH", 0, 0x0001) + ti + w(v)

def varbytes(b): return struct.pack("<H", len(b)) + b

def plp(b):
    if b is None: return b"\xff" * 8
    return struct.pack("<Q", len(b)) + (struct.pack("<I", len(b)) + b if b else b"") + b"\x00\x00\x00\x00"

class Reader:
    def __init__(self, b, pos=0): self.b, self.p = b, pos
    def take(self, n):
        v = self.b[self.p:self.p + n]; self.p += n; return v
    def u8(self): return self.take(1)[0]
    def u16(self): return struct.unpack("<H", self.take(2))[0]
    def u32(self): return struct.unpack("<I", self.take(4))[0]
    def bvar(self): return self.take(self.u8() * 2).decode("utf-16-le")
    def plp(self):
        total = struct.unpack("<Q", self.take(8))[0]
        if total == 0xFFFFFFFFFFFFFFFF: return None
        out = bytearray()
        while True:
            n = self.u32()
            if n == 0: return bytes(out)
            out += self.take(n)

    def typeinfo(self):
        t = self.u8(); info = {"t": t}
        if t in (0x26, 0x68, 0x6d, 0x6e, 0x6f, 0x24): info["len"] = self.u8()
        elif t in (0x6a, 0x6c): info["len"], info["prec"], info["scale"] = self.u8(), self.u8(), self.u8()
        elif t in (0xa7, 0xaf, 0xe7, 0xef): info["len"] = self.u16(); self.take(5)
        elif t in (0xa5, 0xad): info["len"] = self.u16()
        elif t in (0x23, 0x63): info["len"] = self.u32(); self.take(5)
        elif t == 0x22: info["len"] = self.u32()
        elif t in (0x29, 0x2a, 0x2b): info["scale"] = self.u8()
        elif t == 0x28: pass
        elif t in (0x30, 0x32, 0x34, 0x38, 0x3a, 0x3b, 0x3c, 0x3d, 0x3e, 0x7f, 0x7a, 0x1f): pass
        else: raise SqlError("parameter type 0x%02x is not supported by the stand-in" % t)
        return info

    def value(self, info):
        t = info["t"]
        fixed = {0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x3a: 4, 0x3b: 4, 0x3c: 8, 0x3d: 8, 0x3e: 8, 0x7f: 8, 0x7a: 4}
        if t == 0x1f: return None
        if t in fixed: n, t2 = fixed[t], t
        elif t in (0xa7, 0xaf, 0xe7, 0xef, 0xa5, 0xad):
            if info["len"] == 0xFFFF: raw = self.plp()
            else:
                n = self.u16(); raw = None if n == 0xFFFF else self.take(n)
            if raw is None: return None
            return bytes(raw) if t in (0xa5, 0xad) else raw.decode("utf-16-le" if t in (0xe7, 0xef) else "latin-1")
        elif t in (0x23, 0x63, 0x22):
            n = self.u32()
            if n == 0xFFFFFFFF: return None
            raw = self.take(n)
            return bytes(raw) if t == 0x22 else raw.decode("utf-16-le" if t == 0x63 else "latin-1")
        else:
            n = self.u8(); t2 = t
            if n == 0: return None
        raw = self.take(n)
        if t2 in (0x30, 0x34, 0x38, 0x7f) or (t2 == 0x26): return int.from_bytes(raw, "little", signed=n > 1)
        if t2 in (0x32, 0x68): return raw[0] != 0
        if t2 in (0x3b, 0x3e, 0x6d): return struct.unpack("<f" if n == 4 else "<d", raw)[0]
        if t2 == 0x24: return uuid.UUID(bytes_le=bytes(raw))
        if t2 in (0x6a, 0x6c):
            v = decimal.Decimal(int.from_bytes(raw[1:], "little")).scaleb(-info["scale"])
            return v if raw[0] else -v
        if t2 in (0x3c, 0x7a, 0x6e):
            v = int.from_bytes(raw[4:] + raw[:4], "little", signed=True) if n == 8 else int.from_bytes(raw, "little", signed=True)
            return decimal.Decimal(v).scaleb(-4)
        if t2 in (0x3d, 0x3a, 0x6f):
            if n == 8:
                d, s = struct.unpack("<iI", raw); return datetime.datetime(1900, 1, 1) + datetime.timedelta(days=d, seconds=s / 300)
            d, m = struct.unpack("<HH", raw); return datetime.datetime(1900, 1, 1) + datetime.timedelta(days=d, minutes=m)
        if t2 == 0x28: return datetime.date(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw, "little"))
        if t2 in (0x29, 0x2a, 0x2b):
            tl = {0: 3, 1: 3, 2: 3, 3: 4, 4: 4, 5: 5, 6: 5, 7: 5}[info["scale"]]
            secs = int.from_bytes(raw[:tl], "little") / 10 ** info["scale"]
            if t2 == 0x29: return (datetime.datetime.min + datetime.timedelta(seconds=secs)).time()
            v = datetime.datetime(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw[tl:tl + 3], "little"), seconds=secs)
            if t2 == 0x2b:
                off = struct.unpack("<h", raw[tl + 3:tl + 5])[0]
                v = (v + datetime.timedelta(minutes=off)).replace(tzinfo=datetime.timezone(datetime.timedelta(minutes=off)))
            return v
        raise SqlError("parameter type 0x%02x is not supported by the stand-in" % t)

# ---------------------------------------------------------------- a session: executes batches and RPCs
class Session:
    def __init__(self, con, database):
        self.con, self.database, self.nocount, self.rowcount, self.tran = con, database, False, 0, 0
        self.inproc = self.failed = False

    def error(self, e):
        if isinstance(e, SqlError): n, c, s, m = e.number, e.cls, e.state, str(e)
        elif isinstance(e, KeyError): n, c, s, m = 137, 15, 2, 'Must declare the scalar variable "@%s".' % e.args[0]
        else:
            m = (getattr(e, "pgerror", None) or str(e)).strip().splitlines()[0].replace("ERROR:  ", "")
            n = {"23505": 2627, "23503": 547, "42P01": 208, "42703": 207, "23502": 515}.get(getattr(e, "pgcode", None), 50000)
            c, s = 16, 1
        trace("error %d: %s" % (n, m))
        body = struct.pack("<iBB", n, s, c) + usvar(m) + bvar("SQLSERVER-STANDIN") + bvar("") + struct.pack("<i", 1)
        return b"\xaa" + struct.pack("<H", len(body)) + body

    def done(self, token, status, count=None, curcmd=0xC1):
        if count is not None and not self.nocount: status |= 0x10
        if token == 0xFD and self.inproc: token = 0xFF
        if status & 0x02: self.failed = True
        return bytes([token]) + struct.pack("<HHQ", status, curcmd, count or 0)

    def envchange(self, kind, new, old):
        body = bytes([kind]) + new + old
        return b"\xe3" + struct.pack("<H", len(body)) + body

    def tran_token(self, word):
        desc = struct.pack("<Q", id(self) & 0xFFFFFFFF | 1 << 40)
        if word == "begin":
            self.tran += 1
            if self.tran > 1: return b""
            self.con.cursor().execute("BEGIN")
            return self.envchange(8, b"\x08" + desc, b"\x00")
        if self.tran == 0:
            raise SqlError("The %s TRANSACTION request has no corresponding BEGIN TRANSACTION." % word.upper(), 3902)
        if word == "commit" and self.tran > 1:
            self.tran -= 1; return b""
        self.tran = 0
        self.con.cursor().execute("COMMIT" if word == "commit" else "ROLLBACK")
        return self.envchange(9 if word == "commit" else 10, b"\x00", b"\x08" + desc)

    def result(self, cur, tds):
        cols = cur.description
        rows = cur.fetchall()
        out = bytearray(b"\x81" + struct.pack("<H", len(cols)))
        writers = []
        for i, c in enumerate(cols):
            ti, w = column_type(c.type_code, [r[i] for r in rows], tds)
            writers.append(w)
            out += struct.pack("<IH", 0, 0x0001 | 0x0008) + ti + bvar(CASE.get(c.name, c.name))
        for r in rows:
            out += b"\xd1" + b"".join(w(v) for w, v in zip(writers, r))
        return out, len(rows)

    def statement(self, sql, params, tds, out):
        """Executes one T-SQL statement, appending its tokens to out."""
        s = sql.strip()
        word = s.split(None, 1)[0].upper() if s else ""
        m = re.match(r"SET\s+NOCOUNT\s+(ON|OFF)", s, re.I)
        if m: self.nocount = m.group(1).upper() == "ON"; return
        if word == "SET": return        # the session options the clients set (SET NOCOUNT above)
        m = re.match(r"(BEGIN|COMMIT|ROLLBACK)(\s+(TRAN|TRANSACTION|WORK)\b.*)?$", s, re.I | re.S)
        if m and (m.group(2) or word != "BEGIN"):
            out += self.tran_token(word.lower()); out += self.done(0xFD, 0x01, None, 0xD4 if word == "BEGIN" else 0xD5); return
        if re.match(r"CREATE\s+(PROC|PROCEDURE)\b", s, re.I):
            name, plist, body = parse_procedure(s)
            PROCS[object_key(self.database, name)] = (plist, body)
            out += self.done(0xFD, 0x01); return
        m = re.match(r"CREATE\s+FUNCTION\s+([\w.\[\]]+)\s*\((.*?)\)\s*RETURNS\s+TABLE\s+AS\s+RETURN\s*(.*)$", s, re.I | re.S)
        if m:                     # an inline table function: its SELECT takes the place of its calls
            FUNCS[object_key(self.database, m.group(1))] = (re.findall(r"@(\w+)", m.group(2)), m.group(3).strip().rstrip(";"))
            out += self.done(0xFD, 0x01); return
        s = self.inline_functions(s)
        m = re.match(r"EXEC(?:UTE)?\s+(?:@\w+\s*=\s*)?([\w.\[\]]+)\s*(.*)$", s, re.I | re.S)
        if m:
            args = [a.strip() for a in split_args(m.group(2))]
            values, back = {}, {}
            for n, a in enumerate(args):
                mm = re.match(r"@(\w+)\s*=\s*(.+)$", a, re.S)
                key, a = (mm.group(1).lower(), mm.group(2)) if mm else (n, a)
                mo = re.match(r"@(\w+)\s+OUT(?:PUT)?$", a, re.I)
                if mo: back[key] = mo.group(1).lower(); a = "@" + mo.group(1)
                values[key] = self.scalar(a, params)
            out += self.call(m.group(1), values, {}, tds, back=(back, params)); return
        cur = self.con.cursor()
        if re.match(r"CREATE\s+(SCHEMA|TABLE|UNIQUE|INDEX|NONCLUSTERED|CLUSTERED)\b|ALTER\s+TABLE\b", s, re.I):
            cur.execute(ddl(s)); out += self.done(0xFD, 0x01); return
        pg = self.pg(s, params)
        trace(pg, params)
        cur.execute(pg, params)
        cmd = {"INSERT": 0xC3, "DELETE": 0xC4, "UPDATE": 0xC5}.get(word, 0xC1)
        if cur.description is not None:
            tokens, n = self.result(cur, tds)
            out += tokens; self.rowcount = n
            out += self.done(0xFD, 0x01, n, cmd)
        else:
            self.rowcount = max(cur.rowcount, 0)
            out += self.done(0xFD, 0x01, self.rowcount, cmd)

    def bulk_metadata(self, table, tds):
        """SqlBulkCopy's metadata batch: @@TRANCOUNT, the table's columns (no rows), their collations (none) and
        column aliases (none), as the batch's result sets."""
        out, cur = bytearray(), self.con.cursor()
        name = pg_name(table)
        for q in ("SELECT %d" % self.tran, "SELECT * FROM %s WHERE false" % name,
                  "SELECT ordinal_position::int AS colid, column_name::text AS name, NULL::text AS tds_collation_28, NULL::text AS tds_collation_90, "
                  "NULL::text AS tds_collation_100, NULL::text AS collation_28, NULL::text AS collation_90, NULL::text AS collation_100 "
                  "FROM information_schema.columns WHERE table_schema || '.' || table_name = '%s' ORDER BY ordinal_position" % name.replace('"', ""),
                  "SELECT NULL::text AS \"Canonical_Column_Name\", NULL::text AS \"Aliased_Column_Name\" WHERE false"):
            cur.execute(q)
            tokens, n = self.result(cur, tds)
            out += tokens + self.done(0xFD, 0x01, n)
        out[-12] &= 0xFE
        return out

    def bulk_load(self, r, tds):
        """A BULKLOAD message after "insert bulk <table>": COLMETADATA, then a ROW token per row, inserted as sent."""
        out = bytearray()
        try:
            assert r.u8() == 0x81
            cols = []
            for _ in range(r.u16()):
                r.take(6); info = r.typeinfo(); cols.append((r.bvar(), info))
            rows = []
            while r.p < len(r.b) and r.b[r.p] == 0xD1:
                r.p += 1; rows.append([r.value(info) for _, info in cols])
            cur = self.con.cursor()
            for row in rows:
                cur.execute("INSERT INTO %s (%s) VALUES (%s)" % (pg_name(self.bulk_table), ", ".join('"%s"' % c.lower() for c, _ in cols), ", ".join(["%s"] * len(cols))), row)
            return self.done(0xFD, 0, len(rows))
        except Exception as e:
            return self.error(e) + self.done(0xFD, 0x02)

    def inline_functions(self, sql):
        """Calls of inline table functions become their SELECT, with the call's arguments for the parameters."""
        def call(m):
            f = FUNCS.get(object_key(self.database, m.group(1)))
            if f is None: return m.group(0)
            args = dict(zip((n.lower() for n in f[0]), split_args(m.group(2))))
            body = outside_strings(f[1], lambda t: re.sub(r"@(\w+)", lambda v: "(%s)" % args.get(v.group(1).lower(), "NULL"), t))
            return "%s AS %s" % (body if body.strip().startswith("(") else "(%s)" % body, re.sub(r"[\[\]]", "", m.group(1)).split(".")[-1])
        return outside_strings(sql, lambda t: re.sub(r"([\w\[\]]+\.[\w\[\]]+)\s*\(([^()]*)\)", call, t)) if FUNCS else sql

    def pg(self, s, params):
        """The session's values in place of @@ROWCOUNT, @@TRANCOUNT, DB_NAME() ..., then tsql_to_pg."""
        s = re.sub(r"@@ROWCOUNT", str(self.rowcount), s, flags=re.I)
        s = re.sub(r"@@TRANCOUNT", str(self.tran), s, flags=re.I)
        s = re.sub(r"@@VERSION", "N'Microsoft SQL Server stand-in (PostgreSQL)'", s, flags=re.I)
        s = re.sub(r"@@SPID", str(os.getpid() & 0x7FFF), s, flags=re.I)
        s = re.sub(r"\bDB_NAME\s*\(\s*\)", "N'%s'" % self.database, s, flags=re.I)
        s = re.sub(r"(\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY)", "LASTVAL()", s, flags=re.I)
        return tsql_to_pg(s)

    def scalar(self, expr, params):
        cur = self.con.cursor()
        cur.execute(self.pg("SELECT " + expr, params), params)
        return cur.fetchone()[0]

    def batch(self, sql, params, tds):
        out = bytearray()
        try:
            for s in batch_statements(sql):
                self.statement(s, params, tds, out)
            if not out:
                out += self.done(0xFD, 0x01)
            if not self.inproc:
                out[-12] &= 0xFE          # the batch's last DONE ends it: no DONE_MORE
        except Exception as e:
            out += self.error(e)
            out += self.done(0xFD, 0x02)
        return out

    def call(self, name, values, outputs, tds, back=None):
        """Runs a stored procedure from a T-SQL script: its body is a batch over its parameters; OUTPUT parameters
        and RETURN are read back from the session's variables."""
        proc = PROCS.get(object_key(self.database, name))
        if proc is None:
            raise SqlError("Could not find stored procedure '%s'." % name, 2812)
        plist, body = proc
        env = {}
        for i, (pname, ptype, default, is_out) in enumerate(plist):
            env[pname] = values.get(pname, values.get(i, default))
        out = bytearray()
        ret = run_body(self, body, env, tds, out)
        out += b"\x79" + struct.pack("<i", ret or 0)
        if back:                  # EXEC ... @v OUTPUT: the caller's variable takes the parameter's value
            for i, (pname, ptype, default, is_out) in enumerate(plist):
                var = back[0].get(pname, back[0].get(i))
                if is_out and var: back[1][var] = env.get(pname)
        for i, (pname, ptype, default, is_out) in enumerate(plist):
            if is_out and pname in outputs:
                out += return_value(i, *outputs[pname], env.get(pname), tds)
        return out

def split_args(s):
    out, cur, depth = [], [], 0
    for i, p in enumerate(re.split("(%s)" % STRINGS, s)):
        if i % 2: cur.append(p); continue
        for ch in p:
            if ch == "(": depth += 1
            if ch == ")": depth -= 1
            if ch == "," and depth == 0: out.append("".join(cur)); cur = []
            else: cur.append(ch)
    if "".join(cur).strip(): out.append("".join(cur))
    return out

def parse_procedure(s):
    m = re.match(r"CREATE\s+PROC(?:EDURE)?\s+([\w.\[\]]+)\s*(.*?)\bAS\b\s*(.*)$", s, re.I | re.S)
    name = m.group(1)
    plist = []
    for a in split_args(m.group(2).strip().strip("()")):
        mm = re.match(r"\s*@(\w+)\s+([\w]+(?:\s*\([^)]*\))?)\s*(?:=\s*(\S+))?\s*(OUT|OUTPUT)?\s*$", a, re.I)
        if mm:
            CASE.setdefault(mm.group(1).lower(), mm.group(1))
            d = mm.group(3)
            plist.append((mm.group(1).lower(), mm.group(2), None if d is None or d.upper() == "NULL" else d.strip("'"), bool(mm.group(4))))
    body = m.group(3).strip()
    mb = re.match(r"BEGIN\b(.*)\bEND\s*;?\s*$", body, re.I | re.S)
    return name, plist, (mb.group(1) if mb else body)

def run_body(session, body, env, tds, out):
    """A stored procedure's body: DECLARE, SET @v = ..., SELECT @v = ..., RETURN, IF/ELSE, BEGIN...END and plain
    statements, each ended by a semicolon."""
    last_if = None
    for s in split_statements(body):
        m = re.match(r"DECLARE\s+@(\w+)\s+[\w]+(?:\s*\([^)]*\))?(?:\s*=\s*(.+))?$", s, re.I | re.S)
        if m:
            env[m.group(1).lower()] = session.scalar(m.group(2), env) if m.group(2) else None; continue
        m = re.match(r"SET\s+@(\w+)\s*=\s*(.+)$", s, re.I | re.S)
        if m:
            env[m.group(1).lower()] = session.scalar(m.group(2), env); continue
        m = re.match(r"RETURN\b\s*(.*)$", s, re.I | re.S)
        if m:
            return session.scalar(m.group(1), env) if m.group(1).strip() else 0
        m = re.match(r"SELECT\s+((?:@\w+\s*=\s*[^,]+?\s*,\s*)*@\w+\s*=\s*.+?)(\s+FROM\s+.*)?$", s, re.I | re.S)
        if m:
            names = re.findall(r"@(\w+)\s*=", m.group(1))
            exprs = re.sub(r"@\w+\s*=\s*", "", m.group(1))
            cur = session.con.cursor()
            cur.execute(session.pg("SELECT " + exprs + (m.group(2) or ""), env), env)
            row = cur.fetchone()
            if row is not None:
                for n, v in zip(names, row): env[n.lower()] = v
            continue
        if word(s) in ("IF", "ELSE"):
            if word(s) == "ELSE":       # the ELSE of an IF ended by its own semicolon
                part, last_if = (None if last_if else s[4:].strip()), None
            else:
                cond, then, other = split_if(s)
                taken = bool(session.scalar("CASE WHEN %s THEN 1 ELSE 0 END" % cond, env))
                part, last_if = (then if taken else other), (taken if other is None else None)
            r = run_body(session, block(part), env, tds, out) if part else None
            if r is not None: return r
            continue
        last_if = None
        if word(s) == "BEGIN" and not re.match(r"BEGIN\s+TRAN", s, re.I):
            r = run_body(session, block(s), env, tds, out)
            if r is not None: return r
            continue
        session.statement(s, env, tds, out)
    return None

def word(s): return re.match(r"\w*", s).group(0).upper()

# ---------------------------------------------------------------- the TDS connection
class Handler(socketserver.BaseRequestHandler):
    def recv_exact(self, n):
        b = bytearray()
        while len(b) < n:
            c = self.request.recv(n - len(b))
            if not c: raise EOFError
            b += c
        return bytes(b)

    def setup(self):
        self.mars, self.sessions, self.packet_size, self.tds = False, {}, 4096, 0x74000004
        self.session = None

    # --- framing
    def read_message(self):
        """A whole TDS message outside MARS: (type, payload, status)."""
        data, typ = bytearray(), None
        while True:
            h = self.recv_exact(8)
            typ, status, length = h[0], h[1], struct.unpack(">H", h[2:4])[0]
            data += self.recv_exact(length - 8)
            if status & 1: return typ, bytes(data), status

    def packets(self, typ, payload):
        size = self.packet_size - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b""]
        return [struct.pack(">BBHHBB", typ, 1 if i == len(chunks) - 1 else 0, len(c) + 8, 0, (i + 1) % 256, 0) + c for i, c in enumerate(chunks)]

    def send(self, payload, sid=None):
        pk = self.packets(4, payload)
        if sid is None:
            self.request.sendall(b"".join(pk))
        else:
            self.sessions[sid]["queue"].extend(pk)

    def smp(self, flags, sid, data=b""):
        s = self.sessions[sid]
        seq = s["sent"]
        if flags == 0x08: s["sent"] += 1; seq = s["sent"]
        s["announced"] = s["recv"] + 32
        self.request.sendall(struct.pack("<BBHIII", 0x53, flags, sid, 16 + len(data), seq, s["announced"]) + data)

    def flush(self):
        for sid, s in list(self.sessions.items()):
            while s["queue"] and s["sent"] < s["window"]:
                self.smp(0x08, sid, s["queue"].pop(0))

    def handle(self):
        try:
            typ, payload, _ = self.read_message()
            if typ == 0x12: self.prelogin(payload); typ, payload, _ = self.read_message()
            if typ != 0x10 or not self.login(payload): return
            if not self.mars:
                while True:
                    typ, payload, status = self.read_message()
                    self.send(self.dispatch(typ, payload, status))
            while True:
                h = self.recv_exact(16)
                _, flags, sid, length, seq, window = struct.unpack("<BBHIII", h)
                data = self.recv_exact(length - 16)
                if flags & 0x01:
                    self.sessions[sid] = {"queue": [], "sent": 0, "recv": 0, "window": window, "announced": 4, "buf": bytearray()}
                    continue
                s = self.sessions.get(sid)
                if s is None: continue
                s["window"] = window
                if flags & 0x04:
                    self.smp(0x04, sid); del self.sessions[sid]; continue
                if flags & 0x08:
                    s["recv"] = seq
                    s["buf"] += data
                    if data[1] & 1:
                        msg, s["buf"] = bytes(s["buf"]), bytearray()
                        payload, p = bytearray(), 0
                        while p < len(msg):
                            n = struct.unpack(">H", msg[p + 2:p + 4])[0]; payload += msg[p + 8:p + n]; p += n
                        self.send(self.dispatch(msg[0], bytes(payload), msg[1]), sid)
                    elif s["recv"] + 2 >= s["announced"]:
                        self.smp(0x02, sid)
                self.flush()
        except (EOFError, ConnectionError):
            pass
        finally:
            if self.session: self.session.con.close()

    # --- messages
    def prelogin(self, payload):
        opts, p = {}, 0
        while payload[p] != 0xFF:
            t, off, ln = struct.unpack(">BHH", payload[p:p + 5]); opts[t] = payload[off:off + ln]; p += 5
        self.mars = bool(opts.get(4, b"\x00")[:1] == b"\x01")
        reply = [(0, b"\x0f\x00\x07\xd0\x00\x00"), (1, b"\x02"), (2, b"\x00"), (3, b""), (4, b"\x01" if self.mars else b"\x00")]
        head_len = 5 * len(reply) + 1
        head, body = bytearray(), bytearray()
        for t, v in reply:
            head += struct.pack(">BHH", t, head_len + len(body), len(v)); body += v
        self.send(bytes(head + b"\xff" + body))

    def login(self, payload):
        self.tds = min(struct.unpack("<I", payload[4:8])[0], 0x74000004)
        self.packet_size = max(512, min(struct.unpack("<I", payload[8:12])[0] or 4096, 32767))
        def field(off):
            o, n = struct.unpack("<HH", payload[off:off + 4]); return payload[o:o + n * 2]
        user = field(40).decode("utf-16-le")
        pw = bytes(((b ^ 0xA5) << 4 & 0xF0) | ((b ^ 0xA5) >> 4) for b in field(44)).decode("utf-16-le")
        database = field(68).decode("utf-16-le") or ARGS.database
        def refuse(error):
            s = Session(None, database)
            self.send(s.error(error) + s.done(0xFD, 0x02))
            return False
        if user != ARGS.user or pw != ARGS.password:
            return refuse(SqlError("Login failed for user '%s'." % user, 18456, 14))
        try:
            con = pg_connect(database)
        except Exception:
            return refuse(SqlError("Cannot open database \"%s\" requested by the login. The login failed." % database, 4060, 11))
        self.session = s = Session(con, database)
        prog = bvar("Microsoft SQL Server")
        ack = b"\x01" + struct.pack(">I", self.tds) + prog + b"\x0f\x00\x07\xd0"
        out = s.envchange(1, bvar(database), bvar("master")) + s.envchange(7, b"\x05" + COLLATION, b"\x00")
        out += s.envchange(2, bvar("us_english"), bvar("")) + s.envchange(4, bvar(str(self.packet_size)), bvar("4096"))
        out += b"\xad" + struct.pack("<H", len(ack)) + ack + s.done(0xFD, 0)
        self.send(out)
        return True

    def dispatch(self, typ, payload, status):
        s = self.session
        try:
            if status & 0x18 and typ != 0x06:       # RESETCONNECTION(SKIPTRAN): a pooled connection starts anew
                if s.tran and not status & 0x10: s.tran = 1; s.tran_token("rollback")
                s.nocount = False
            if typ == 0x06: return s.done(0xFD, 0x20)
            r = Reader(payload)
            if self.tds >= 0x72000000 and typ in (0x01, 0x03, 0x0E) and len(payload) >= 4:
                r.p = struct.unpack("<I", payload[:4])[0]
            if typ == 0x01:
                sql = payload[r.p:].decode("utf-16-le")
                m = re.search(r"EXEC\s+\S*sp_tablecollations_100\s+N'([^']+)'", sql, re.I)
                if m: return s.bulk_metadata(m.group(1), self.tds)
                m = re.match(r"\s*insert\s+bulk\s+([\w.\[\]]+)", sql, re.I)
                if m: s.bulk_table = m.group(1); return s.done(0xFD, 0)
                return s.batch(sql, {}, self.tds)
            if typ == 0x07:
                return s.bulk_load(r, self.tds)
            if typ == 0x0E:
                kind = r.u16()
                word = {5: "begin", 7: "commit", 8: "rollback"}.get(kind)
                if word is None: return s.done(0xFD, 0)
                return s.tran_token(word) + s.done(0xFD, 0)
            if typ == 0x03:
                return self.rpc(r)
            raise SqlError("TDS message type 0x%02x is not supported by the stand-in" % typ)
        except Exception as e:
            return s.error(e) + s.done(0xFD, 0x02)

    def rpc(self, r):
        s = self.session
        n = r.u16()
        name = {10: "sp_executesql", 12: "sp_prepare", 13: "sp_execute", 14: "sp_prepexec", 15: "sp_unprepare"}.get(r.u16(), "") if n == 0xFFFF else r.take(n * 2).decode("utf-16-le")
        r.u16()
        params = []
        while r.p < len(r.b) and r.b[r.p] not in (0x80, 0xFF, 0xFE):
            raw = r.bvar(); status = r.u8(); info = r.typeinfo(); v = r.value(info)
            params.append((raw.lstrip("@").lower(), status, info, v, raw))
        if name.lower() == "sp_executesql":
            sql = params[0][3]
            values = {p[0]: p[3] for p in params[2:]}
            def batch():          # the batch's OUTPUT parameters go back as RETURNVALUE tokens
                out = s.batch(sql, values, self.tds)
                for i, (pname, status, info, v, raw) in enumerate(params):
                    if i >= 2 and status & 1:
                        out += return_value(i, raw, info, values.get(pname), self.tds)
                return out
            return self.in_proc(batch)
        values, outputs = {}, {}
        for i, (pname, status, info, v, raw) in enumerate(params):
            values[pname or i] = v
            if status & 1: outputs[pname] = (raw, info)
        return self.in_proc(lambda: s.call(name, values, outputs, self.tds))

    def in_proc(self, run):
        """An RPC's inner DONE tokens are DONEINPROC; it ends with DONEPROC."""
        s = self.session
        s.inproc, s.failed = True, False
        try:
            out = run()
        except Exception as e:
            out = s.error(e); s.failed = True
        finally:
            s.inproc = False
        return bytes(out) + s.done(0xFE, 0x02 if s.failed else 0)

def load(database, path):
    con = pg_connect(database, True)
    s = Session(con, database)
    text = open(path, encoding="utf-8-sig").read()
    for b in re.split(r"^\s*GO\s*$", text, flags=re.M | re.I):
        for st in batch_statements(re.sub(r"^\s*--.*$", "", b, flags=re.M)):      # whole-line comments dropped
            s.statement(st, {}, 0x74000004, bytearray())
    con.close()

class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

def main():
    global ARGS
    ap = argparse.ArgumentParser(description="SQL Server stand-in: TDS on 127.0.0.1, executed by PostgreSQL")
    ap.add_argument("port", nargs="?", type=int, default=1433)
    ap.add_argument("--user", default="sa")
    ap.add_argument("--password", required=True)
    ap.add_argument("--database", default="master", help="database of logins that name none")
    ap.add_argument("--load", action="append", default=[], metavar="DATABASE=SCRIPT")
    ap.add_argument("--pg", help="libpq DSN of a PostgreSQL server to use instead of a private cluster")
    ARGS = ap.parse_args()
    if not ARGS.pg: ARGS.pg = start_cluster()
    pg_connect(ARGS.database, True).close()
    for item in ARGS.load:
        db, path = item.split("=", 1)
        load(db, path)
    srv = Server(("127.0.0.1", ARGS.port), Handler)
    print("SQL Server stand-in listening on 127.0.0.1:%d" % srv.server_address[1], flush=True)
    try:
        srv.serve_forever()
    except KeyboardInterrupt:
        pass

if __name__ == "__main__":
    import signal
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    main()
