// Stand-in for SQL Server's client (Microsoft.Data.SqlClient.SqlDataReader) running on MariaDB:
// reads MariaDB result sets; the typed getters convert where MariaDB returns a wider type than
// SQL Server would (COUNT(*) and CAST(… AS SIGNED) are BIGINT in MariaDB, int in SQL Server;
// SUM of ints is DECIMAL in MariaDB).
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Globalization;
using System.Text;
using MySqlConnector;
using SqlServerStandIn;

namespace Microsoft.Data.SqlClient
{
    /// <summary>
    /// Forwards cursor movement and metadata to a MySqlConnector reader and rethrows MySqlException
    /// as SqlException. It owns the command that produced that reader and disposes it on close.
    /// Typed getters read through NotNull, which throws SqlNullValueException on DBNull, and then
    /// convert the value.
    /// </summary>
    public sealed class SqlDataReader : DbDataReader
    {
        private readonly MySqlDataReader _r;
        private readonly MySqlCommand _cmd;

        internal SqlDataReader(MySqlDataReader reader, MySqlCommand command)
        {
            _r = reader;
            _cmd = command;
        }

        public override int Depth => _r.Depth;
        public override int FieldCount => _r.FieldCount;
        public override bool HasRows => _r.HasRows;
        public override bool IsClosed => _r.IsClosed;
        public override int RecordsAffected => _r.RecordsAffected;
        public override int VisibleFieldCount => _r.VisibleFieldCount;

        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));

        public override bool Read()
        {
            try { return _r.Read(); }
            catch (MySqlException ex) { throw SqlExceptions.From(ex); }
        }

        public override async Task<bool> ReadAsync(CancellationToken cancellationToken)
        {
            try { return await _r.ReadAsync(cancellationToken).ConfigureAwait(false); }
            catch (MySqlException ex) { throw SqlExceptions.From(ex); }
        }

        public override bool NextResult()
        {
            try { return _r.NextResult(); }
            catch (MySqlException ex) { throw SqlExceptions.From(ex); }
        }

        public override async Task<bool> NextResultAsync(CancellationToken cancellationToken)
        {
            try { return await _r.NextResultAsync(cancellationToken).ConfigureAwait(false); }
            catch (MySqlException ex) { throw SqlExceptions.From(ex); }
        }

        public override string GetName(int ordinal) => _r.GetName(ordinal);
        public override int GetOrdinal(string name) => _r.GetOrdinal(name);
        public override string GetDataTypeName(int ordinal) => _r.GetDataTypeName(ordinal);
        public override Type GetFieldType(int ordinal) => _r.GetFieldType(ordinal);
        public override bool IsDBNull(int ordinal) => _r.IsDBNull(ordinal);
        public override Task<bool> IsDBNullAsync(int ordinal, CancellationToken cancellationToken) => _r.IsDBNullAsync(ordinal, cancellationToken);
        public override object GetValue(int ordinal) => _r.GetValue(ordinal);
        public override int GetValues(object[] values) => _r.GetValues(values);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this, closeReader: false);
        public override DataTable? GetSchemaTable() => _r.GetSchemaTable();

        private object NotNull(int ordinal)
        {
            var v = _r.GetValue(ordinal);
            if (v is DBNull) throw new SqlNullValueException("Data is Null. This method or property cannot be called on Null values.");
            return v;
        }

        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// SqlClient's typed getters throw InvalidCastException when the column holds another type,
        /// but these convert. A BIGINT 5 read by GetInt32 gives 5, and a value out of range throws
        /// OverflowException from Convert.
        /// </summary>
        public override bool GetBoolean(int ordinal) => NotNull(ordinal) switch
        {
            bool b => b,
            string s => s == "1" || bool.Parse(s),
            var v => Convert.ToBoolean(v, Inv),
        };

        public override byte GetByte(int ordinal) => Convert.ToByte(NotNull(ordinal), Inv);
        public override char GetChar(int ordinal) => NotNull(ordinal) is string s && s.Length > 0 ? s[0] : Convert.ToChar(NotNull(ordinal), Inv);
        public override DateTime GetDateTime(int ordinal) => NotNull(ordinal) is DateTime d ? d : Convert.ToDateTime(NotNull(ordinal), Inv);
        public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(NotNull(ordinal), Inv);
        public override double GetDouble(int ordinal) => Convert.ToDouble(NotNull(ordinal), Inv);
        public override float GetFloat(int ordinal) => Convert.ToSingle(NotNull(ordinal), Inv);
        public override short GetInt16(int ordinal) => Convert.ToInt16(NotNull(ordinal), Inv);
        public override int GetInt32(int ordinal) => NotNull(ordinal) is int i ? i : Convert.ToInt32(NotNull(ordinal), Inv);
        public override long GetInt64(int ordinal) => Convert.ToInt64(NotNull(ordinal), Inv);

        public override Guid GetGuid(int ordinal) => NotNull(ordinal) switch
        {
            Guid g => g,
            string s => Guid.Parse(s),
            byte[] b when b.Length == 16 => new Guid(b),
            var v => (Guid)v,
        };

        /// <summary>
        /// GetString turns bytes, dates and numbers into text here, where SqlClient would throw
        /// InvalidCastException. Dates use the invariant culture's general format.
        /// </summary>
        public override string GetString(int ordinal) => NotNull(ordinal) switch
        {
            string s => s,
            byte[] b => Encoding.UTF8.GetString(b),
            DateTime d => d.ToString(Inv),
            var v => Convert.ToString(v, Inv) ?? "",
        };

        public override long GetBytes(int ordinal, long dataOffset, byte[]? buffer, int bufferOffset, int length)
            => _r.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);

        public override long GetChars(int ordinal, long dataOffset, char[]? buffer, int bufferOffset, int length)
            => _r.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);

        public override T GetFieldValue<T>(int ordinal)
        {
            var v = _r.GetValue(ordinal);
            if (v is T t) return t;
            if (v is DBNull)
            {
                if (default(T) == null) return default!;
                throw new SqlNullValueException("Data is Null. This method or property cannot be called on Null values.");
            }
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target == typeof(Guid)) return (T)(object)GetGuid(ordinal);
            if (target == typeof(string)) return (T)(object)GetString(ordinal);
            return (T)Convert.ChangeType(v, target, Inv);
        }

        public override Task<T> GetFieldValueAsync<T>(int ordinal, CancellationToken cancellationToken)
            => Task.FromResult(GetFieldValue<T>(ordinal));

        public override void Close()
        {
            _r.Close();
            _cmd.Dispose();
        }

        public override async Task CloseAsync()
        {
            await _r.CloseAsync().ConfigureAwait(false);
            await _cmd.DisposeAsync().ConfigureAwait(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _r.Dispose();
                _cmd.Dispose();
            }
            base.Dispose(disposing);
        }

        public override async ValueTask DisposeAsync()
        {
            await _r.DisposeAsync().ConfigureAwait(false);
            await _cmd.DisposeAsync().ConfigureAwait(false);
            GC.SuppressFinalize(this);
        }
    }
}
