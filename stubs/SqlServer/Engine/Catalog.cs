// Part of the stand-in for Microsoft SQL Server, used because no SQL Server can run here.
// What a database holds: tables (their declared SQL Server column types are read back from the
// SQLite schema), and the T-SQL text of views, procedures, functions and sequences.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    internal sealed class ColumnInfo
    {
        public string Name = "";
        public SqlTypeInfo Type = SqlTypes.Int;
        public bool NotNull;
    }

    internal sealed class TableInfo
    {
        public string Name = "";
        public string Schema = "main";
        public List<ColumnInfo> Columns = new List<ColumnInfo>();
        public string? IdentityColumn;

        /// <summary>
        /// Column names match here without regard to case, whatever the collation. SQL Server
        /// compares identifiers by the database collation, so in a case-sensitive database it tells
        /// Name and NAME apart.
        /// </summary>
        public ColumnInfo? Column(string name) =>
            Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>A view (V), procedure (P), scalar function (FN), inline (IF) or multi-statement (TF) table function.</summary>
    internal sealed class CatalogObject
    {
        public string Name = "";
        public string Kind = "";
        public string Definition = "";
        public TSqlFragment Fragment = null!;
    }

    internal sealed class Catalog
    {
        /// <summary>Metadata tables created in every database.</summary>
        public const string Setup =
            "CREATE TABLE IF NOT EXISTS __objects (name TEXT PRIMARY KEY COLLATE NOCASE, kind TEXT NOT NULL, definition TEXT NOT NULL);" +
            "CREATE TABLE IF NOT EXISTS __identity (tbl TEXT PRIMARY KEY COLLATE NOCASE, col TEXT NOT NULL, seed INTEGER NOT NULL, incr INTEGER NOT NULL, cur INTEGER);" +
            "CREATE TABLE IF NOT EXISTS __sequences (name TEXT PRIMARY KEY COLLATE NOCASE, type TEXT NOT NULL, cur INTEGER, incr INTEGER NOT NULL, start INTEGER NOT NULL);";

        public const string TempSetup =
            "CREATE TEMP TABLE IF NOT EXISTS __tident (tbl TEXT PRIMARY KEY COLLATE NOCASE, col TEXT NOT NULL, seed INTEGER NOT NULL, incr INTEGER NOT NULL, cur INTEGER);";

        private readonly Session session;
        private readonly Dictionary<string, TableInfo?> tables = new Dictionary<string, TableInfo?>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, CatalogObject?> objects = new Dictionary<string, CatalogObject?>(StringComparer.OrdinalIgnoreCase);
        private long schemaVersion = -1;

        public Catalog(Session session)
        {
            this.session = session;
        }

        /// <summary>Views, procedures and functions are rows, not schema: their changes bump user_version.</summary>
        public void ObjectsChanged()
        {
            session.Exec("PRAGMA main.user_version = " + (((long)(session.Scalar("PRAGMA main.user_version") ?? 0L) + 1) % 90000));
            Invalidate();
        }

        public void Invalidate()
        {
            tables.Clear();
            objects.Clear();
        }

        /// <summary>Drops the caches when any connection has changed the schema.</summary>
        public void CheckVersion()
        {
            long v = (long)(session.Scalar("PRAGMA main.schema_version") ?? 0L);
            long t = (long)(session.Scalar("PRAGMA temp.schema_version") ?? 0L);
            long u = (long)(session.Scalar("PRAGMA main.user_version") ?? 0L);
            long combined = (v * 100000 + t) * 100000 + u;
            if (combined != schemaVersion)
            {
                Invalidate();
                schemaVersion = combined;
                // Scalar functions may be used by DEFAULT constraints that SQLite evaluates itself.
                var names = new List<string>();
                using (SqliteCommand cmd = session.Command("SELECT name FROM main.__objects WHERE kind = 'FN'"))
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        names.Add(r.GetString(0));
                    }
                }
                foreach (string n in names)
                {
                    session.EnsureUserFunction(n);
                }
            }
        }

        public TableInfo? FindTable(string name, string schema)
        {
            string key = schema + "." + name;
            if (tables.TryGetValue(key, out TableInfo? cached))
            {
                return cached;
            }
            TableInfo? ti = null;
            using (SqliteCommand cmd = session.Command("SELECT name FROM " + schema + ".sqlite_master WHERE type = 'table' AND name = $n COLLATE NOCASE"))
            {
                cmd.Parameters.AddWithValue("$n", name);
                object? real = cmd.ExecuteScalar();
                if (real is string realName)
                {
                    ti = new TableInfo { Name = realName, Schema = schema };
                }
            }
            if (ti != null)
            {
                using (SqliteCommand cmd = session.Command("PRAGMA " + schema + ".table_info(" + Translator.Q(ti.Name) + ")"))
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        ti.Columns.Add(new ColumnInfo
                        {
                            Name = r.GetString(1),
                            Type = SqlTypes.ParseDeclared(r.IsDBNull(2) ? "" : r.GetString(2)),
                            NotNull = r.GetInt64(3) != 0
                        });
                    }
                }
                string identTable = schema == "temp" ? "temp.__tident" : schema + ".__identity";
                using (SqliteCommand cmd = session.Command("SELECT col FROM " + identTable + " WHERE tbl = $n"))
                {
                    cmd.Parameters.AddWithValue("$n", ti.Name);
                    ti.IdentityColumn = cmd.ExecuteScalar() as string;
                }
            }
            tables[key] = ti;
            return ti;
        }

        /// <summary>
        /// Views, procedures and functions are found by name alone, ignoring case, and __objects
        /// keys on that name, so one name holds at most one object across every kind and schema. In
        /// SQL Server these names belong to a schema, so dbo.X and another schema's X can both
        /// exist.
        /// </summary>
        public CatalogObject? FindObject(string name)
        {
            if (objects.TryGetValue(name, out CatalogObject? cached))
            {
                return cached;
            }
            CatalogObject? obj = null;
            using (SqliteCommand cmd = session.Command("SELECT name, kind, definition FROM main.__objects WHERE name = $n"))
            {
                cmd.Parameters.AddWithValue("$n", name);
                using SqliteDataReader r = cmd.ExecuteReader();
                if (r.Read())
                {
                    obj = new CatalogObject { Name = r.GetString(0), Kind = r.GetString(1), Definition = r.GetString(2) };
                }
            }
            if (obj != null)
            {
                obj.Fragment = session.Engine.ParseDefinition(obj.Definition);
            }
            objects[name] = obj;
            return obj;
        }

        public SqlTypeInfo? SequenceType(string name)
        {
            using SqliteCommand cmd = session.Command("SELECT type FROM main.__sequences WHERE name = $n");
            cmd.Parameters.AddWithValue("$n", name);
            return cmd.ExecuteScalar() is string t ? SqlTypes.ParseDeclared(t) : null;
        }
    }
}
