// Stand-in for SQL Server's EF Core provider running on MariaDB: the command interceptor that
// makes EF's raw SQL (FromSqlRaw, FromSqlInterpolated, SqlQuery, ExecuteSqlRaw) T-SQL aware —
// it hands EF a command that translates the text and accepts SqlParameter objects.
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using Microsoft.EntityFrameworkCore.Diagnostics;
using MySqlConnector;

namespace SqlServerStandIn.EntityFramework
{
    public sealed class RawSqlCommandInterceptor : DbCommandInterceptor
    {
        public static readonly RawSqlCommandInterceptor Instance = new();

        public override InterceptionResult<DbCommand> CommandCreating(CommandCorrelatedEventData eventData, InterceptionResult<DbCommand> result)
        {
            if (eventData.Connection is not MySqlConnection conn) return result;
            switch (eventData.CommandSource)
            {
                // Raw SQL: always T-SQL. ExecuteSqlRaw text is the app's alone; a FromSql query may
                // have EF's MariaDB SQL around it, whose string literals use backslash escapes.
                case CommandSource.ExecuteSqlRaw:
                    return InterceptionResult<DbCommand>.SuppressWithResult(new RawSqlCommand(conn.CreateCommand(), alwaysTranslate: true, escapeBackslashes: true));
                case CommandSource.FromSqlQuery:
                    return InterceptionResult<DbCommand>.SuppressWithResult(new RawSqlCommand(conn.CreateCommand(), alwaysTranslate: true, escapeBackslashes: false));
                // EF's own SQL (SaveChanges, migrations, …) is MariaDB SQL already.
                case CommandSource.SaveChanges:
                case CommandSource.Migrations:
                case CommandSource.ValueGenerator:
                case CommandSource.Scaffolding:
                    return result;
                // A LINQ query may be composed over FromSqlRaw/FromSqlInterpolated: its raw part
                // is T-SQL inside EF's SQL, and its parameters may be SqlParameter objects.
                default:
                    return InterceptionResult<DbCommand>.SuppressWithResult(new RawSqlCommand(conn.CreateCommand(), alwaysTranslate: false, escapeBackslashes: false));
            }
        }
    }

    /// <summary>
    /// A DbCommand around a MySqlCommand: translates the T-SQL text when it runs and passes the
    /// parameters on as MySqlParameters. Readers are MySqlConnector's own, as Pomelo expects.
    /// </summary>
    internal sealed class RawSqlCommand : DbCommand
    {
        private readonly MySqlCommand _inner;
        private readonly bool _alwaysTranslate;
        private readonly bool _escapeBackslashes;
        private readonly RawParameterCollection _parameters = new();
        private string _text = "";

        public RawSqlCommand(MySqlCommand inner, bool alwaysTranslate, bool escapeBackslashes)
        {
            _inner = inner;
            _alwaysTranslate = alwaysTranslate;
            _escapeBackslashes = escapeBackslashes;
        }

        [AllowNull]
        public override string CommandText
        {
            get => _text;
            set => _text = value ?? "";
        }

        public override int CommandTimeout { get => _inner.CommandTimeout; set => _inner.CommandTimeout = value; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection? DbConnection
        {
            get => _inner.Connection;
            set => _inner.Connection = (MySqlConnection?)value;
        }

        protected override DbTransaction? DbTransaction
        {
            get => _inner.Transaction;
            set => _inner.Transaction = (MySqlTransaction?)value;
        }

        protected override DbParameterCollection DbParameterCollection => _parameters;
        protected override DbParameter CreateDbParameter() => new MySqlParameter();

        public override void Cancel() => _inner.Cancel();
        /// <summary>
        /// Prepare does nothing here, whereas SqlCommand.Prepare prepares the statement on the
        /// server.
        /// </summary>
        public override void Prepare() { }

        private List<MySqlParameter> Params() => _parameters.Items.Select(ParameterConversion.ToMySql).ToList();

        /// <summary>Translates the text; returns false when the batch needs the stand-in's runner (procedure DDL, EXEC).</summary>
        private bool PrepareInner(out TranslatedBatch batch)
        {
            if (CommandType == CommandType.StoredProcedure)
                batch = new TranslatedBatch(new[] { new ExecProcedureAction(TSqlTranslator.ObjectName(_text), Array.Empty<ExecArg>()) }, false);
            else if (_alwaysTranslate || TSqlTranslator.HasTSqlMarkers(_text))
                batch = TSqlTranslator.Translate(_text, _escapeBackslashes);
            else
                batch = new TranslatedBatch(new[] { new SqlAction(_text) }, false);
            if (batch.UsesCatalog || batch.Actions.Any(a => a is not SqlAction)) return false;
            _inner.CommandText = string.Join(";\n", batch.Actions.Cast<SqlAction>().Select(a => a.Sql));
            _inner.Parameters.Clear();
            foreach (var p in Params()) _inner.Parameters.Add(p.Clone());
            return true;
        }

        private BatchRunner.RunResult Run(TranslatedBatch batch, bool wantReader, CommandBehavior behavior)
            => BatchRunner.RunAsync(_inner.Connection!, _inner.Transaction, batch, Params(), _inner.CommandTimeout, behavior, wantReader, true, default)
                .GetAwaiter().GetResult();

        private Task<BatchRunner.RunResult> RunAsync(TranslatedBatch batch, bool wantReader, CommandBehavior behavior, CancellationToken ct)
            => BatchRunner.RunAsync(_inner.Connection!, _inner.Transaction, batch, Params(), _inner.CommandTimeout, behavior, wantReader, false, ct);

        public override int ExecuteNonQuery()
            => PrepareInner(out var b) ? _inner.ExecuteNonQuery() : Run(b, false, CommandBehavior.Default).RecordsAffected;

        public override async Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken)
            => PrepareInner(out var b)
                ? await _inner.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false)
                : (await RunAsync(b, false, CommandBehavior.Default, cancellationToken).ConfigureAwait(false)).RecordsAffected;

        public override object? ExecuteScalar()
        {
            using var r = ExecuteDbDataReader(CommandBehavior.Default);
            return r.Read() && r.FieldCount > 0 ? r.GetValue(0) : null;
        }

        public override async Task<object?> ExecuteScalarAsync(CancellationToken cancellationToken)
        {
            await using var r = await ExecuteDbDataReaderAsync(CommandBehavior.Default, cancellationToken).ConfigureAwait(false);
            return await r.ReadAsync(cancellationToken).ConfigureAwait(false) && r.FieldCount > 0 ? r.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
            => PrepareInner(out var b) ? _inner.ExecuteReader(behavior) : Run(b, true, behavior).Reader!;

        protected override async Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
            => PrepareInner(out var b)
                ? await _inner.ExecuteReaderAsync(behavior, cancellationToken).ConfigureAwait(false)
                : (await RunAsync(b, true, behavior, cancellationToken).ConfigureAwait(false)).Reader!;

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }

        public override ValueTask DisposeAsync()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            return ValueTask.CompletedTask;
        }
    }

    /// <summary>Parameters of a RawSqlCommand: any DbParameter (MySqlParameter from EF, SqlParameter from the app).</summary>
    internal sealed class RawParameterCollection : DbParameterCollection
    {
        private readonly List<DbParameter> _items = new();
        internal IReadOnlyList<DbParameter> Items => _items;

        public override int Count => _items.Count;
        public override object SyncRoot => ((ICollection)_items).SyncRoot;

        private static DbParameter Cast(object? v) => v as DbParameter ?? throw new InvalidCastException("Expected a DbParameter.");

        public override int Add(object value) { _items.Add(Cast(value)); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) _items.Add(Cast(v)); }
        public override void Clear() => _items.Clear();
        public override bool Contains(object value) => value is DbParameter p && _items.Contains(p);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _items.GetEnumerator();
        public override int IndexOf(object value) => value is DbParameter p ? _items.IndexOf(p) : -1;
        public override int IndexOf(string parameterName)
            => _items.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), parameterName.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => _items.Insert(index, Cast(value));
        public override void Remove(object value) => _items.Remove(Cast(value));
        public override void RemoveAt(int index) => _items.RemoveAt(index);
        /// <summary>
        /// A name that is not in the collection gives an index of -1, so the by-name members throw
        /// ArgumentOutOfRangeException from the list, whereas SqlParameterCollection throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => _items[index];
        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => _items[index] = value;
        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = value;
    }
}
