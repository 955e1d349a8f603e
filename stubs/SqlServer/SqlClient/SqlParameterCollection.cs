// Stand-in for SQL Server's client (Microsoft.Data.SqlClient.SqlParameterCollection) running on
// MariaDB: the parameters of a SqlCommand.
using System.Collections;
using System.Data;
using System.Data.Common;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlParameterCollection : DbParameterCollection
    {
        private readonly List<SqlParameter> _items = new();

        internal SqlParameterCollection() { }

        public override int Count => _items.Count;
        public override object SyncRoot => ((ICollection)_items).SyncRoot;

        public new SqlParameter this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public new SqlParameter this[string parameterName]
        {
            get => _items[IndexOfChecked(parameterName)];
            set => _items[IndexOfChecked(parameterName)] = value;
        }

        /// <summary>
        /// Unlike SqlClient, which throws ArgumentException for a parameter already held by a
        /// collection and names a parameter with an empty ParameterName (Parameter1, Parameter2,
        /// …), this stub appends any non-null parameter as it is, so the same parameter can appear
        /// twice.
        /// </summary>
        public SqlParameter Add(SqlParameter value)
        {
            ArgumentNullException.ThrowIfNull(value);
            _items.Add(value);
            return value;
        }

        public SqlParameter Add(string parameterName, SqlDbType sqlDbType) => Add(new SqlParameter(parameterName, sqlDbType));

        public SqlParameter Add(string parameterName, SqlDbType sqlDbType, int size) => Add(new SqlParameter(parameterName, sqlDbType, size));

        public SqlParameter Add(string parameterName, SqlDbType sqlDbType, int size, string sourceColumn)
            => Add(new SqlParameter(parameterName, sqlDbType, size, sourceColumn));

        public SqlParameter AddWithValue(string parameterName, object? value) => Add(new SqlParameter(parameterName, value));

        public override int Add(object value)
        {
            Add(Cast(value));
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var v in values) Add(Cast(v));
        }

        public void AddRange(SqlParameter[] values)
        {
            foreach (var v in values) Add(v);
        }

        public override void Clear() => _items.Clear();
        public override bool Contains(object value) => value is SqlParameter p && _items.Contains(p);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _items.GetEnumerator();
        public override int IndexOf(object value) => value is SqlParameter p ? _items.IndexOf(p) : -1;

        public override int IndexOf(string parameterName)
        {
            var n = Strip(parameterName);
            return _items.FindIndex(p => string.Equals(Strip(p.ParameterName), n, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) => _items.Insert(index, Cast(value));
        /// <summary>
        /// A parameter that is not in the list is ignored here, whereas SqlClient throws
        /// ArgumentException.
        /// </summary>
        public override void Remove(object value) => _items.Remove(Cast(value));
        public override void RemoveAt(int index) => _items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOfChecked(parameterName));
        protected override DbParameter GetParameter(int index) => _items[index];
        protected override DbParameter GetParameter(string parameterName) => this[parameterName];
        protected override void SetParameter(int index, DbParameter value) => _items[index] = Cast(value);
        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOfChecked(parameterName)] = Cast(value);

        internal IReadOnlyList<SqlParameter> Items => _items;

        private static string Strip(string n) => n.TrimStart('@');

        private int IndexOfChecked(string parameterName)
        {
            int i = IndexOf(parameterName);
            if (i < 0)
                throw new IndexOutOfRangeException($"An SqlParameter with ParameterName '{parameterName}' is not contained by this SqlParameterCollection.");
            return i;
        }

        private static SqlParameter Cast(object? value) => value as SqlParameter
            ?? throw new InvalidCastException($"The SqlParameterCollection only accepts non-null SqlParameter type objects, not {value?.GetType().Name ?? "null"} objects.");
    }
}
