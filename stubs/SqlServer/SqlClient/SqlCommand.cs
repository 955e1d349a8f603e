// Stand-in for SQL Server's client (Microsoft.Data.SqlClient.SqlCommand) running on MariaDB:
// translates the T-SQL command text (TSqlTranslator) and runs it on MariaDB; a
// CommandType.StoredProcedure call binds the given parameters, fills the declared defaults and
// CALLs the procedure created from the T-SQL CREATE PROCEDURE.
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using MySqlConnector;
using SqlServerStandIn;

namespace Microsoft.Data.SqlClient
{
    /// <summary>
    /// Holds settings and parameters until an Execute method runs. Every Execute path goes through
    /// RunAsync, which checks the connection, builds a translated batch and hands it to
    /// BatchRunner; the sync flag chooses blocking or awaited I/O. Errors from MariaDB or the
    /// translator surface as SqlException.
    /// </summary>
    public sealed class SqlCommand : DbCommand, ICloneable
    {
        private string _commandText = "";
        private MySqlCommand? _running;

        public SqlCommand() { }

        public SqlCommand(string? cmdText) => CommandText = cmdText;

        public SqlCommand(string? cmdText, SqlConnection? connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public SqlCommand(string? cmdText, SqlConnection? connection, DbTransaction? transaction)
            : this(cmdText, connection)
        {
            Transaction = transaction;
        }

        [AllowNull]
        public override string CommandText
        {
            get => _commandText;
            set => _commandText = value ?? "";
        }

        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SqlConnection? Connection { get; set; }

        protected override DbConnection? DbConnection
        {
            get => Connection;
            set => Connection = (SqlConnection?)value;
        }

        public new DbTransaction? Transaction { get; set; }

        protected override DbTransaction? DbTransaction
        {
            get => Transaction;
            set => Transaction = value;
        }

        public new SqlParameterCollection Parameters { get; } = new();
        protected override DbParameterCollection DbParameterCollection => Parameters;

        public new SqlParameter CreateParameter() => new();
        protected override DbParameter CreateDbParameter() => CreateParameter();

        public override void Cancel() => _running?.Cancel();
        /// <summary>
        /// Prepare does nothing here, whereas SqlClient prepares the statement on the server.
        /// </summary>
        public override void Prepare() { }

        public SqlCommand Clone()
        {
            var c = new SqlCommand(_commandText, Connection, Transaction)
            {
                CommandTimeout = CommandTimeout,
                CommandType = CommandType,
            };
            foreach (var p in Parameters.Items) c.Parameters.Add(p.Clone());
            return c;
        }

        object ICloneable.Clone() => Clone();

        // ------------------------------------------------------------ execution

        private MySqlConnection OpenConnection(string method)
        {
            if (Connection == null)
                throw new InvalidOperationException($"{method}: Connection property has not been initialized.");
            if (Connection.State != ConnectionState.Open)
                throw new InvalidOperationException($"{method} requires an open and available Connection. The connection's current state is {Connection.State.ToString().ToLowerInvariant()}.");
            return Connection.Inner;
        }

        private async Task<BatchRunner.RunResult> RunAsync(string method, bool wantReader, CommandBehavior behavior, bool sync, CancellationToken ct)
        {
            var conn = OpenConnection(method);
            var tx = Transaction as MySqlTransaction;
            // The runner gets new MySqlConnector copies of the parameters. Output and return-value
            // parameters are therefore never written back to the caller's SqlParameter objects,
            // unlike SqlClient.
            var parameters = Parameters.Items.Select(p => p.ToMySql()).ToList();
            try
            {
                TranslatedBatch batch;
                if (CommandType == CommandType.StoredProcedure)
                {
                    var name = TSqlTranslator.ObjectName(_commandText);
                    var decl = await BatchRunner.LookupAsync(conn, tx, name, sync, ct).ConfigureAwait(false)
                               ?? throw SqlExceptions.Create($"Could not find stored procedure '{name}'.", 2812);
                    var callParams = new List<MySqlParameter>();
                    var call = BatchRunner.BuildCall(name, decl, parameters, callParams);
                    batch = new TranslatedBatch(new[] { new SqlAction(call) }, false);
                    parameters = callParams;
                }
                else if (CommandType == CommandType.TableDirect)
                {
                    // SqlClient rejects CommandType.TableDirect, but here it reads the whole named
                    // table.
                    batch = new TranslatedBatch(new[] { new SqlAction("SELECT * FROM `" + TSqlTranslator.ObjectName(_commandText).Replace("`", "``") + "`") }, false);
                }
                else
                {
                    batch = TSqlTranslator.Translate(_commandText);
                }
                var r = await BatchRunner.RunAsync(conn, tx, batch, parameters, CommandTimeout, behavior, wantReader, sync, ct).ConfigureAwait(false);
                _running = r.Command;
                return r;
            }
            catch (Exception ex) when (ex is MySqlException or TSqlNotSupportedException)
            {
                throw SqlExceptions.Wrap(ex);
            }
        }

        public override int ExecuteNonQuery()
            => RunAsync(nameof(ExecuteNonQuery), false, CommandBehavior.Default, true, default).GetAwaiter().GetResult().RecordsAffected;

        public override async Task<int> ExecuteNonQueryAsync(CancellationToken cancellationToken)
            => (await RunAsync(nameof(ExecuteNonQuery), false, CommandBehavior.Default, false, cancellationToken).ConfigureAwait(false)).RecordsAffected;

        public new SqlDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);

        public new SqlDataReader ExecuteReader(CommandBehavior behavior)
        {
            var r = RunAsync(nameof(ExecuteReader), true, behavior, true, default).GetAwaiter().GetResult();
            return new SqlDataReader(r.Reader!, r.Command!);
        }

        public new Task<SqlDataReader> ExecuteReaderAsync() => ExecuteReaderAsync(CommandBehavior.Default, CancellationToken.None);
        public new Task<SqlDataReader> ExecuteReaderAsync(CancellationToken cancellationToken) => ExecuteReaderAsync(CommandBehavior.Default, cancellationToken);
        public new Task<SqlDataReader> ExecuteReaderAsync(CommandBehavior behavior) => ExecuteReaderAsync(behavior, CancellationToken.None);

        public new async Task<SqlDataReader> ExecuteReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
        {
            var r = await RunAsync(nameof(ExecuteReader), true, behavior, false, cancellationToken).ConfigureAwait(false);
            return new SqlDataReader(r.Reader!, r.Command!);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => ExecuteReader(behavior);

        protected override async Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken cancellationToken)
            => await ExecuteReaderAsync(behavior, cancellationToken).ConfigureAwait(false);

        public override object? ExecuteScalar()
        {
            using var reader = ExecuteReader();
            return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
        }

        public override async Task<object?> ExecuteScalarAsync(CancellationToken cancellationToken)
        {
            await using var reader = await ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            return await reader.ReadAsync(cancellationToken).ConfigureAwait(false) && reader.FieldCount > 0 ? reader.GetValue(0) : null;
        }
    }
}
