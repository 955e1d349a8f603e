// Stand-in for SQL Server's EF Core provider (UseSqlServer) running on MariaDB: configures
// Pomelo's MySQL provider for the local MariaDB server, plus the stand-in's type mapping,
// migrations SQL generator and raw-SQL command interceptor.
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using Pomelo.EntityFrameworkCore.MySql.Infrastructure;
using SqlServerStandIn;
using SqlServerStandIn.EntityFramework;

namespace Microsoft.EntityFrameworkCore
{
    public static class SqlServerDbContextOptionsExtensions
    {
        public static DbContextOptionsBuilder UseSqlServer(
            this DbContextOptionsBuilder optionsBuilder,
            string? connectionString,
            Action<SqlServerDbContextOptionsBuilder>? sqlServerOptionsAction = null)
        {
            ArgumentNullException.ThrowIfNull(optionsBuilder);
            var mySql = StandInConnectionString.ToMySql(connectionString);
            if (mySql.Length > 0)
                optionsBuilder.UseMySql(mySql, StandInServer.Version, o => o.SchemaBehavior(MySqlSchemaBehavior.Ignore));
            else
                optionsBuilder.UseMySql(StandInServer.Version, o => o.SchemaBehavior(MySqlSchemaBehavior.Ignore));

            optionsBuilder.ReplaceService<IRelationalTypeMappingSource, StandInTypeMappingSource>();
            optionsBuilder.ReplaceService<IMigrationsSqlGenerator, StandInMigrationsSqlGenerator>();
            optionsBuilder.AddInterceptors(RawSqlCommandInterceptor.Instance);
            // The migrations' snapshot holds SQL Server column types; the model built on MariaDB
            // holds MariaDB ones. That difference is the stand-in's, not a pending change.
            optionsBuilder.ConfigureWarnings(w => w.Ignore(RelationalEventId.PendingModelChangesWarning));

            sqlServerOptionsAction?.Invoke(new SqlServerDbContextOptionsBuilder(optionsBuilder));
            return optionsBuilder;
        }

        public static DbContextOptionsBuilder<TContext> UseSqlServer<TContext>(
            this DbContextOptionsBuilder<TContext> optionsBuilder,
            string? connectionString,
            Action<SqlServerDbContextOptionsBuilder>? sqlServerOptionsAction = null)
            where TContext : DbContext
            => (DbContextOptionsBuilder<TContext>)UseSqlServer((DbContextOptionsBuilder)optionsBuilder, connectionString, sqlServerOptionsAction);
    }
}

namespace SqlServerStandIn
{
    /// <summary>The MariaDB version Debian 12 installs (mariadb-server 10.11).</summary>
    public static class StandInServer
    {
        public static readonly Microsoft.EntityFrameworkCore.ServerVersion Version = new Microsoft.EntityFrameworkCore.MariaDbServerVersion(new Version(10, 11, 6));
    }
}
