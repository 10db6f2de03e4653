// Stand-in for LINQ to SQL on the phone (System.Data.Linq over SQL CE), which is not on this machine.
// Written from MiniJi's callers on SQLite (Microsoft.Data.Sqlite): "Data Source=isostore:/X.sdf" is file X
// in the host's isolated-storage folder; queries run as LINQ to objects over rows read afresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Data.Linq.Mapping;
using Microsoft.Data.Sqlite;

namespace System.Data.Linq.Mapping
{
    public enum AutoSync { Default, OnInsert }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        /// <summary>
        /// No code here reads DbType or CanBeNull: CreateDatabase types each column INTEGER or TEXT
        /// from the property type alone and adds no NOT NULL, whereas LINQ to SQL builds its
        /// columns from DbType.
        /// </summary>
        public string DbType { get; set; }
        public bool CanBeNull { get; set; } = true;
        public AutoSync AutoSync { get; set; }
    }
}

namespace System.Data.Linq
{
    internal interface ITable
    {
        Type ElementType { get; }
        IQueryable ReadAll();
    }

    internal sealed class TableMapping
    {
        public string Name;
        public PropertyInfo[] Columns;
        public PropertyInfo Key;
        public bool KeyGenerated;

        private static readonly Dictionary<Type, TableMapping> _cache = new Dictionary<Type, TableMapping>();

        public static TableMapping Of(Type type)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue(type, out TableMapping m))
                    return m;
                m = new TableMapping { Name = type.Name };
                m.Columns = type.GetProperties().Where(p => p.GetCustomAttribute<ColumnAttribute>() != null).ToArray();
                m.Key = m.Columns.FirstOrDefault(p => p.GetCustomAttribute<ColumnAttribute>().IsPrimaryKey);
                m.KeyGenerated = m.Key != null && m.Key.GetCustomAttribute<ColumnAttribute>().IsDbGenerated;
                return _cache[type] = m;
            }
        }

        public static string SqlType(Type t) => t == typeof(int) || t == typeof(bool) ? "INTEGER" : "TEXT";

        public static object ToDb(object value)
        {
            switch (value)
            {
                case null: return DBNull.Value;
                case decimal d: return d.ToString(CultureInfo.InvariantCulture);
                case DateTime dt: return dt.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
                case bool b: return b ? 1 : 0;
                default: return value;
            }
        }

        public static object FromDb(object value, Type t)
        {
            if (value == null || value is DBNull)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(decimal)) // a decimal column is DECIMAL(29,4): its values come back with four decimals
                return decimal.Round(decimal.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture), 4) + 0.0000m;
            if (t == typeof(DateTime))
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            if (t == typeof(bool))
                return Convert.ToInt64(value) != 0;
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }
    }

    public class DataContext : IDisposable
    {
        private readonly string _path;
        private readonly Dictionary<Type, ITable> _tables = new Dictionary<Type, ITable>();
        // Rows read or inserted through this context, by type and key, with the column values last seen in the database.
        private readonly Dictionary<(Type, object), (object Entity, object[] Values)> _tracked = new Dictionary<(Type, object), (object, object[])>();
        private readonly List<object> _inserts = new List<object>();
        private readonly List<object> _deletes = new List<object>();

        public DataContext(string connection)
        {
            string source = connection.Split(';').Select(p => p.Trim())
                .First(p => p.StartsWith("Data Source=", StringComparison.OrdinalIgnoreCase)).Substring("Data Source=".Length);
            const string iso = "isostore:";
            _path = source.StartsWith(iso, StringComparison.OrdinalIgnoreCase)
                ? Path.Combine(Stubs.PhoneHost.IsolatedStorageFolder, source.Substring(iso.Length).TrimStart('/'))
                : source;
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Table<>))
                    f.SetValue(this, GetTableOf(f.FieldType.GetGenericArguments()[0]));
        }

        private ITable GetTableOf(Type t)
        {
            if (!_tables.TryGetValue(t, out ITable table))
                _tables[t] = table = (ITable)Activator.CreateInstance(typeof(Table<>).MakeGenericType(t), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this }, null);
            return table;
        }

        private SqliteConnection Open(SqliteOpenMode mode = SqliteOpenMode.ReadWrite)
        {
            var conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = _path, Mode = mode, DefaultTimeout = 60 }.ToString());
            conn.Open();
            return conn;
        }

        public bool DatabaseExists() => File.Exists(_path);

        public void CreateDatabase()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            using (var conn = Open(SqliteOpenMode.ReadWriteCreate))
            {
                foreach (ITable table in _tables.Values)
                {
                    TableMapping m = TableMapping.Of(table.ElementType);
                    var cols = m.Columns.Select(p => p == m.Key && m.KeyGenerated
                        ? $"\"{p.Name}\" INTEGER PRIMARY KEY AUTOINCREMENT"
                        : $"\"{p.Name}\" {TableMapping.SqlType(p.PropertyType)}" + (p == m.Key ? " PRIMARY KEY" : ""));
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = $"CREATE TABLE \"{m.Name}\" ({string.Join(", ", cols)})";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        public void DeleteDatabase()
        {
            SqliteConnection.ClearAllPools();
            File.Delete(_path);
            _tracked.Clear();
        }

        internal List<T> ReadRows<T>()
        {
            TableMapping m = TableMapping.Of(typeof(T));
            var rows = new List<T>();
            using (var conn = Open())
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = $"SELECT {string.Join(", ", m.Columns.Select(c => "\"" + c.Name + "\""))} FROM \"{m.Name}\"";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] values = new object[m.Columns.Length];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = TableMapping.FromDb(reader.GetValue(i), m.Columns[i].PropertyType);
                        object key = m.Key == null ? null : values[Array.IndexOf(m.Columns, m.Key)];
                        lock (_tracked)
                        {
                            if (key != null && _tracked.TryGetValue((typeof(T), key), out var known))
                            {
                                rows.Add((T)known.Entity);
                                continue;
                            }
                            T entity = Activator.CreateInstance<T>();
                            for (int i = 0; i < values.Length; i++)
                                m.Columns[i].SetValue(entity, values[i]);
                            if (key != null)
                                _tracked[(typeof(T), key)] = (entity, values);
                            rows.Add(entity);
                        }
                    }
                }
            }
            return rows;
        }

        internal void Insert(object entity) { lock (_tracked) _inserts.Add(entity); }
        /// <summary>
        /// Any entity is queued here, whether or not this context tracks it; LINQ to SQL throws
        /// InvalidOperationException for an entity that is not attached to the context.
        /// </summary>
        internal void Delete(object entity) { lock (_tracked) _deletes.Add(entity); }

        public void SubmitChanges()
        {
            lock (_tracked)
            {
                using (var conn = Open())
                using (var tx = conn.BeginTransaction())
                {
                    foreach (object entity in _inserts)
                    {
                        TableMapping m = TableMapping.Of(entity.GetType());
                        var cols = m.Columns.Where(c => !(c == m.Key && m.KeyGenerated)).ToArray();
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tx;
                            cmd.CommandText = $"INSERT INTO \"{m.Name}\" ({string.Join(", ", cols.Select(c => "\"" + c.Name + "\""))}) VALUES ({string.Join(", ", cols.Select((c, i) => "$p" + i))})";
                            for (int i = 0; i < cols.Length; i++)
                                cmd.Parameters.AddWithValue("$p" + i, TableMapping.ToDb(cols[i].GetValue(entity)));
                            cmd.ExecuteNonQuery();
                        }
                        // Only a generated key is read back after an insert; other columns marked
                        // AutoSync.OnInsert keep their in-memory values, unlike LINQ to SQL, which
                        // refreshes them from the database.
                        if (m.KeyGenerated)
                            using (var cmd = conn.CreateCommand())
                            {
                                cmd.Transaction = tx;
                                cmd.CommandText = "SELECT last_insert_rowid()";
                                m.Key.SetValue(entity, TableMapping.FromDb(cmd.ExecuteScalar(), m.Key.PropertyType));
                            }
                        if (m.Key != null)
                            _tracked[(entity.GetType(), m.Key.GetValue(entity))] = (entity, m.Columns.Select(c => c.GetValue(entity)).ToArray());
                    }
                    foreach (var pair in _tracked.ToList())
                    {
                        object entity = pair.Value.Entity;
                        if (_deletes.Contains(entity))
                            continue;
                        TableMapping m = TableMapping.Of(entity.GetType());
                        object[] now = m.Columns.Select(c => c.GetValue(entity)).ToArray();
                        var changed = Enumerable.Range(0, now.Length).Where(i => !Equals(now[i], pair.Value.Values[i])).ToArray();
                        if (changed.Length == 0)
                            continue;
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tx;
                            // The WHERE clause matches on the key alone and the affected row count
                            // is never checked, so a row changed or removed elsewhere is
                            // overwritten or skipped without notice; LINQ to SQL by default also
                            // compares the original column values and throws
                            // ChangeConflictException when no row matches.
                            cmd.CommandText = $"UPDATE \"{m.Name}\" SET {string.Join(", ", changed.Select(i => "\"" + m.Columns[i].Name + "\" = $p" + i))} WHERE \"{m.Key.Name}\" = $key";
                            foreach (int i in changed)
                                cmd.Parameters.AddWithValue("$p" + i, TableMapping.ToDb(now[i]));
                            cmd.Parameters.AddWithValue("$key", TableMapping.ToDb(pair.Key.Item2));
                            cmd.ExecuteNonQuery();
                        }
                        _tracked[pair.Key] = (entity, now);
                    }
                    foreach (object entity in _deletes)
                    {
                        TableMapping m = TableMapping.Of(entity.GetType());
                        object key = m.Key.GetValue(entity);
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tx;
                            cmd.CommandText = $"DELETE FROM \"{m.Name}\" WHERE \"{m.Key.Name}\" = $key";
                            cmd.Parameters.AddWithValue("$key", TableMapping.ToDb(key));
                            cmd.ExecuteNonQuery();
                        }
                        _tracked.Remove((entity.GetType(), key));
                    }
                    tx.Commit();
                }
                _inserts.Clear();
                _deletes.Clear();
            }
        }

        /// <summary>
        /// Only the tracked rows are dropped: the context stays usable afterwards and queued
        /// inserts and deletes remain, whereas a disposed LINQ to SQL DataContext throws
        /// ObjectDisposedException on further use.
        /// </summary>
        public void Dispose()
        {
            _tracked.Clear();
        }
    }

    public sealed class Table<T> : IQueryable<T>, IOrderedQueryable<T>, ITable where T : class
    {
        private readonly DataContext _context;

        internal Table(DataContext context)
        {
            _context = context;
        }

        public Type ElementType => typeof(T);
        public Expression Expression => Expression.Constant(this);
        public IQueryProvider Provider => TableQueryProvider.Instance;

        IQueryable ITable.ReadAll() => _context.ReadRows<T>().AsQueryable();

        public IEnumerator<T> GetEnumerator() => _context.ReadRows<T>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void InsertOnSubmit(T entity) => _context.Insert(entity);
        public void DeleteOnSubmit(T entity) => _context.Delete(entity);
    }

    /// <summary>Runs a query over tables as LINQ to objects, reading each table when the query runs.</summary>
    internal sealed class TableQueryProvider : IQueryProvider
    {
        public static readonly TableQueryProvider Instance = new TableQueryProvider();

        private sealed class Query<T> : IOrderedQueryable<T>
        {
            public Query(Expression expression) { Expression = expression; }
            public Type ElementType => typeof(T);
            public Expression Expression { get; }
            public IQueryProvider Provider => Instance;
            public IEnumerator<T> GetEnumerator() => Instance.Execute<IEnumerable<T>>(Expression).GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        private sealed class ReadTables : ExpressionVisitor
        {
            protected override Expression VisitConstant(ConstantExpression node)
            {
                if (node.Value is ITable table)
                    return Expression.Constant(table.ReadAll(), typeof(IQueryable<>).MakeGenericType(table.ElementType));
                return node;
            }
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new Query<TElement>(expression);

        public IQueryable CreateQuery(Expression expression)
        {
            Type element = expression.Type.GetInterfaces().Concat(new[] { expression.Type })
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
            return (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(element), expression);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            // Each table constant is replaced by all of its rows, so the whole query, filters
            // included, runs in memory; methods that LINQ to SQL cannot translate, and that throw
            // NotSupportedException there, work here, and string comparisons follow .NET rules
            // rather than the database collation.
            Expression read = new ReadTables().Visit(expression);
            return ((IQueryProvider)new EnumerableQuery<object>(Enumerable.Empty<object>())).Execute<TResult>(read);
        }

        public object Execute(Expression expression) => Execute<object>(expression);
    }
}
