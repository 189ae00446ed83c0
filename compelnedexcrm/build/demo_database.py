#!/usr/bin/env python3
# Builds the app's demo database asset: the client schema from the migration scripts, then the
# demo rows. usage: demo_database.py OUT_DB ROWS_SQL SCRIPT_SQL [SCRIPT_SQL ...]
import os, sqlite3, sys

out, rows, scripts = sys.argv[1], sys.argv[2], sys.argv[3:]
os.makedirs(os.path.dirname(out) or ".", exist_ok=True)
tmp = out + ".tmp"
if os.path.exists(tmp):
    os.remove(tmp)
con = sqlite3.connect(tmp)
for script in sorted(scripts) + [rows]:
    with open(script, encoding="utf-8") as f:
        con.executescript(f.read())
con.commit()
con.close()
os.replace(tmp, out)
