// Stand-in for SQL Server's client (Microsoft.Data.SqlClient.SqlConnection) running on MariaDB:
// takes a SQL Server connection string and opens a MySqlConnector connection to the local
// MariaDB server (see StandInConnectionString).
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using MySqlConnector;
using SqlServerStandIn;

namespace Microsoft.Data.SqlClient
{
    /// <summary>
    /// Wraps one MySqlConnector connection for its whole life. Setting ConnectionString converts it
    /// at once, state and metadata are read from the inner connection, and a MySqlException from
    /// open, database change or transaction start is rethrown as SqlException.
    /// </summary>
    public sealed class SqlConnection : DbConnection, ICloneable
    {
        private readonly MySqlConnection _inner = new();
        private string _connectionString = "";

        public SqlConnection() { }

        public SqlConnection(string? connectionString) => ConnectionString = connectionString;

        internal MySqlConnection Inner => _inner;

        [AllowNull]
        public override string ConnectionString
        {
            get => _connectionString;
            set
            {
                _connectionString = value ?? "";
                _inner.ConnectionString = StandInConnectionString.ToMySql(_connectionString);
            }
        }

        public override string Database => _inner.Database;
        public override string DataSource => _inner.DataSource;
        public override string ServerVersion => _inner.ServerVersion;
        public override ConnectionState State => _inner.State;
        public override int ConnectionTimeout => _inner.ConnectionTimeout;

        public override void Open()
        {
            try { _inner.Open(); }
            catch (MySqlException ex) { throw SqlExceptions.From(ex); }
        }

        public override async Task OpenAsync(CancellationToken cancellationToken)
        {
            try { await _inner.OpenAsync(cancellationToken).ConfigureAwait(false); }
            catch (MySqlException ex) { throw SqlExceptions.From(ex); }
        }

        public override void Close() => _inner.Close();
        public override Task CloseAsync() => _inner.CloseAsync();

        public override void ChangeDatabase(string databaseName)
        {
            try { _inner.ChangeDatabase(databaseName); }
            catch (MySqlException ex) { throw SqlExceptions.From(ex); }
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            try
            {
                // The transaction returned is MySqlConnector's, unlike SqlClient, which returns a
                // SqlTransaction.
                return _inner.BeginTransaction(isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : isolationLevel);
            }
            catch (MySqlException ex) { throw SqlExceptions.From(ex); }
        }

        public new SqlCommand CreateCommand() => new() { Connection = this };
        protected override DbCommand CreateDbCommand() => CreateCommand();

        public SqlConnection Clone() => new(_connectionString);
        object ICloneable.Clone() => Clone();

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }

        public override async ValueTask DisposeAsync()
        {
            await _inner.DisposeAsync().ConfigureAwait(false);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases every pooled connection (as SqlConnection.ClearAllPools does).</summary>
        public static void ClearAllPools() => MySqlConnection.ClearAllPools();
    }
}
