using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Data.Sqlite;
using PasswordManager.Database;

namespace PasswordManager
{
    /// <summary>
    /// A row of a SQLite table named after T, stored in DatabaseFileName under DatabaseDirectory.
    /// Every stored field of T is one column named after the field; fields marked DBIgnore are
    /// skipped, and private fields are stored only when IncludePrivateFields is true.
    /// Declared in PasswordManager itself, not PasswordManager.Database, so that Tuple&lt;PwdEntry&gt;
    /// in PwdManager resolves here rather than to System.Tuple&lt;T1&gt;.
    /// </summary>
    public abstract class Tuple<T> where T : Tuple<T>
    {
        private static readonly object LOCK = new object();
        private static SqliteConnection _connection;
        private static string _connectedPath;
        private static FieldInfo[] _fields;
        private static FieldInfo _primaryKey;

        protected abstract string DatabaseDirectory { get; }
        protected abstract string DatabaseFileName { get; }
        protected virtual bool IncludePrivateFields => false;

        /// <summary>
        /// Called after the fields of a loaded tuple have been read from its row.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        /// <summary>
        /// Raised after Save has written the row.
        /// </summary>
        public event EventHandler Saved;

        private static string TableName => typeof(T).Name;

        /// <summary>
        /// Inserts the row, or replaces the row with the same primary key.
        /// </summary>
        public void Save()
        {
            lock (LOCK)
            {
                var connection = GetConnection();
                using var cmd = connection.CreateCommand();
                var columns = string.Join(", ", _fields.Select(f => f.Name));
                var values = string.Join(", ", _fields.Select((f, i) => "$p" + i));
                cmd.CommandText = $"INSERT OR REPLACE INTO [{TableName}] ({columns}) VALUES ({values})";
                for (int i = 0; i < _fields.Length; i++)
                {
                    cmd.Parameters.AddWithValue("$p" + i, _fields[i].GetValue(this) ?? DBNull.Value);
                }
                cmd.ExecuteNonQuery();
            }

            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Deletes the row with this tuple's primary key.
        /// </summary>
        public void Delete()
        {
            lock (LOCK)
            {
                var connection = GetConnection();
                if (_primaryKey == null)
                {
                    throw new InvalidOperationException($"{TableName} has no primary key");
                }

                using var cmd = connection.CreateCommand();
                cmd.CommandText = $"DELETE FROM [{TableName}] WHERE {_primaryKey.Name} = $pk";
                cmd.Parameters.AddWithValue("$pk", _primaryKey.GetValue(this) ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Loads every row that the predicate (e.g. "WHERE _title LIKE '%x%'", or null for all
        /// rows) selects.
        /// </summary>
        public static IEnumerable<T> LoadMany(string predicate)
        {
            lock (LOCK)
            {
                var connection = GetConnection();
                using var cmd = connection.CreateCommand();
                cmd.CommandText = $"SELECT {string.Join(", ", _fields.Select(f => f.Name))} FROM [{TableName}] {predicate}";

                var result = new List<T>();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var tuple = CreateInstance();
                        for (int i = 0; i < _fields.Length; i++)
                        {
                            _fields[i].SetValue(tuple, FromDb(reader.GetValue(i), _fields[i].FieldType));
                        }
                        result.Add(tuple);
                    }
                }

                foreach (var tuple in result)
                {
                    tuple.OnLoaded();
                }

                return result;
            }
        }

        /// <summary>
        /// Closes the database file, so that it can be moved or deleted. The next call opens it
        /// again.
        /// </summary>
        public static void DisconnectDB()
        {
            lock (LOCK)
            {
                _connection?.Dispose();
                _connection = null;
                _connectedPath = null;
            }
        }

        public static void UnConfigure()
        {
            DisconnectDB();
        }

        private static T CreateInstance()
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }

        private static SqliteConnection GetConnection()
        {
            var prototype = CreateInstance();
            if (string.IsNullOrEmpty(prototype.DatabaseDirectory))
            {
                throw new InvalidOperationException($"No database directory for {TableName}");
            }

            var path = Path.Combine(prototype.DatabaseDirectory, prototype.DatabaseFileName);
            if (_connection != null && _connectedPath == path)
            {
                return _connection;
            }

            DisconnectDB();

            _fields ??= GetStoredFields(prototype.IncludePrivateFields);
            _primaryKey = _fields.FirstOrDefault(f => f.IsDefined(typeof(PrimaryKeyAttribute)));

            Directory.CreateDirectory(prototype.DatabaseDirectory);
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = path,
                Pooling = false,
            }.ToString());
            connection.Open();

            using (var cmd = connection.CreateCommand())
            {
                var columns = _fields.Select(f =>
                    $"{f.Name} {GetSqlType(f.FieldType)}" +
                    (f.IsDefined(typeof(PrimaryKeyAttribute)) ? " PRIMARY KEY" : "") +
                    (f.IsDefined(typeof(NotNullAttribute)) ? " NOT NULL" : ""));
                cmd.CommandText = $"CREATE TABLE IF NOT EXISTS [{TableName}] ({string.Join(", ", columns)})";
                cmd.ExecuteNonQuery();
            }

            _connection = connection;
            _connectedPath = path;
            return connection;
        }

        private static FieldInfo[] GetStoredFields(bool includePrivateFields)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
            if (includePrivateFields)
            {
                flags |= BindingFlags.NonPublic;
            }

            return typeof(T).GetFields(flags)
                .Where(f => !f.IsDefined(typeof(DBIgnoreAttribute))
                    && !f.IsDefined(typeof(CompilerGeneratedAttribute))
                    && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                .ToArray();
        }

        private static string GetSqlType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;

            if (type == typeof(string))
                return "TEXT";
            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
                return "REAL";
            if (type == typeof(byte[]))
                return "BLOB";

            return "INTEGER";
        }

        private static object FromDb(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            return Convert.ChangeType(value, type);
        }
    }
}
