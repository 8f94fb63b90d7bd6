// Stand-in for the Community.CsharpSqlite.SQLiteClient library (not served by NuGet).
// A small adapter over Debian's Mono.Data.Sqlite that keeps what BriviTor's Form1 relies on:
// the connection string "Version=3, uri=file:PATH"; INT/INTEGER columns read back as Int32;
// SQL NULL read back as null; a reader's rows read into memory, so CommandText may be set again
// while a reader is open; several statements in one ExecuteNonQuery; parameters bound by their
// value's own type. Only the members Form1 calls.
using System;
using System.Collections.Generic;
using System.Data;
using MDS = Mono.Data.Sqlite;

namespace Community.CsharpSqlite.SQLiteClient
{
    public class SqliteConnection : IDisposable
    {
        private readonly MDS.SqliteConnection _con;

        public SqliteConnection(string connectionString)
        {
            // "Version=3, uri=file:PATH": the path runs to the end of the string.
            string path = connectionString;
            int i = connectionString.IndexOf("uri=file:", StringComparison.OrdinalIgnoreCase);
            if (i >= 0)
                path = connectionString.Substring(i + "uri=file:".Length).Trim();
            var sb = new MDS.SqliteConnectionStringBuilder { DataSource = path, Version = 3 };
            _con = new MDS.SqliteConnection(sb.ConnectionString);
        }

        internal MDS.SqliteConnection Inner { get { return _con; } }

        public ConnectionState State { get { return _con.State; } }

        public void Open() { _con.Open(); }

        public void Close() { _con.Close(); }

        public SqliteCommand CreateCommand() { return new SqliteCommand("", this); }

        public void Dispose() { _con.Dispose(); }
    }

    public class SqliteParameter
    {
        // The value's own type decides the binding, not dbType.
        public SqliteParameter(string parameterName, DbType dbType)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }
    }

    public class SqliteParameterCollection : List<SqliteParameter>
    {
        public SqliteParameter this[string name]
        {
            get
            {
                SqliteParameter p = Find(x => string.Equals(x.ParameterName, name, StringComparison.OrdinalIgnoreCase));
                if (p == null) throw new IndexOutOfRangeException("No parameter " + name);
                return p;
            }
        }
    }

    public class SqliteCommand : IDisposable
    {
        private readonly SqliteConnection _con;

        public SqliteCommand(string commandText, SqliteConnection connection)
        {
            CommandText = commandText;
            _con = connection;
            Parameters = new SqliteParameterCollection();
        }

        public string CommandText { get; set; }

        public SqliteParameterCollection Parameters { get; private set; }

        // A fresh Mono command per execution, each parameter typed by its current value.
        private MDS.SqliteCommand Build()
        {
            var cmd = new MDS.SqliteCommand(CommandText, _con.Inner);
            foreach (SqliteParameter p in Parameters)
            {
                if (CommandText.IndexOf(p.ParameterName, StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                object v = p.Value;
                DbType t;
                switch (Convert.GetTypeCode(v))
                {
                    case TypeCode.Empty:
                    case TypeCode.DBNull: v = DBNull.Value; t = DbType.String; break;
                    case TypeCode.Boolean: t = DbType.Boolean; break;
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32: t = DbType.Int32; break;
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                    case TypeCode.UInt64: v = Convert.ToInt64(v); t = DbType.Int64; break;
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal: v = Convert.ToDouble(v); t = DbType.Double; break;
                    case TypeCode.DateTime: t = DbType.DateTime; break;
                    default:
                        if (v is byte[]) t = DbType.Binary;
                        else { v = v.ToString(); t = DbType.String; }
                        break;
                }
                cmd.Parameters.Add(new MDS.SqliteParameter(p.ParameterName, t) { Value = v });
            }
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            using (var cmd = Build())
                return cmd.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            SqliteDataReader r = ExecuteReader();
            return r.Read() && r.FieldCount > 0 ? r[0] : null;
        }

        public SqliteDataReader ExecuteReader()
        {
            using (var cmd = Build())
            using (var r = cmd.ExecuteReader())
                return new SqliteDataReader(r);
        }

        /// <summary>
        /// This stub's Dispose does nothing; each Mono command is already disposed where it runs.
        /// </summary>
        public void Dispose() { }
    }

    public class SqliteDataReader
    {
        private readonly string[] _names;
        private readonly string[] _types;
        private readonly List<object[]> _rows = new List<object[]>();
        private int _pos = -1;

        internal SqliteDataReader(MDS.SqliteDataReader r)
        {
            _names = new string[r.FieldCount];
            _types = new string[r.FieldCount];
            for (int i = 0; i < r.FieldCount; i++)
            {
                _names[i] = r.GetName(i);
                _types[i] = r.GetDataTypeName(i) ?? "";
            }
            while (r.Read())
            {
                object[] row = new object[r.FieldCount];
                for (int i = 0; i < row.Length; i++)
                {
                    object v = r.IsDBNull(i) ? null : r.GetValue(i);
                    string t = _types[i].Trim().ToUpperInvariant();
                    if ((t == "INT" || t == "INTEGER") && v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue)
                        v = (int)(long)v;
                    row[i] = v;
                }
                _rows.Add(row);
            }
        }

        public int FieldCount { get { return _names.Length; } }

        public bool Read() { return ++_pos < _rows.Count; }

        public string GetName(int i) { return _names[i]; }

        public string GetDataTypeName(int i) { return _types[i]; }

        public object this[int i] { get { return _rows[_pos][i]; } }

        public object this[string name]
        {
            get
            {
                for (int i = 0; i < _names.Length; i++)
                    if (string.Equals(_names[i], name, StringComparison.OrdinalIgnoreCase))
                        return _rows[_pos][i];
                throw new IndexOutOfRangeException("No column " + name);
            }
        }

        public int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            Array.Copy(_rows[_pos], values, n);
            return n;
        }
    }
}
