// Stand-in for SQL Server's client (Microsoft.Data.SqlClient.SqlParameter) running on MariaDB:
// a plain parameter object; the stand-in turns it into a MySqlConnector parameter when it runs.
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using MySqlConnector;

namespace Microsoft.Data.SqlClient
{
    /// <summary>
    /// Stores parameter settings with no checks. SqlDbType is inferred from Value until it is set,
    /// and DbType follows SqlDbType until it is set, so a parameter holding a long reports BigInt
    /// and Int64.
    /// </summary>
    public sealed class SqlParameter : DbParameter, ICloneable
    {
        private SqlDbType? _sqlDbType;
        private DbType? _dbType;
        private string _name = "";
        private string _sourceColumn = "";

        public SqlParameter() { }

        public SqlParameter(string parameterName, object? value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public SqlParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
        }

        public SqlParameter(string parameterName, SqlDbType dbType, int size)
            : this(parameterName, dbType)
        {
            Size = size;
        }

        public SqlParameter(string parameterName, SqlDbType dbType, int size, string sourceColumn)
            : this(parameterName, dbType, size)
        {
            SourceColumn = sourceColumn;
        }

        public SqlDbType SqlDbType
        {
            get => _sqlDbType ?? InferSqlDbType(Value);
            set => _sqlDbType = value;
        }

        public override DbType DbType
        {
            get => _dbType ?? ToDbType(SqlDbType);
            set => _dbType = value;
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }

        [AllowNull]
        public override string ParameterName
        {
            get => _name;
            set => _name = value ?? "";
        }

        public override int Size { get; set; }

        [AllowNull]
        public override string SourceColumn
        {
            get => _sourceColumn;
            set => _sourceColumn = value ?? "";
        }

        public override bool SourceColumnNullMapping { get; set; }
        public override object? Value { get; set; }
        /// <summary>
        /// Precision and Scale hide DbParameter's members rather than override them, so values set
        /// through a DbParameter reference do not reach these.
        /// </summary>
        public new byte Precision { get; set; }
        public new byte Scale { get; set; }

        public override void ResetDbType()
        {
            _dbType = null;
            _sqlDbType = null;
        }

        public SqlParameter Clone() => (SqlParameter)MemberwiseClone();
        object ICloneable.Clone() => Clone();

        public override string ToString() => ParameterName;

        private static SqlDbType InferSqlDbType(object? v) => v switch
        {
            null or DBNull => SqlDbType.NVarChar,
            int => SqlDbType.Int,
            long => SqlDbType.BigInt,
            short => SqlDbType.SmallInt,
            byte => SqlDbType.TinyInt,
            bool => SqlDbType.Bit,
            decimal => SqlDbType.Decimal,
            double => SqlDbType.Float,
            float => SqlDbType.Real,
            DateTime => SqlDbType.DateTime,
            DateTimeOffset => SqlDbType.DateTimeOffset,
            TimeSpan => SqlDbType.Time,
            Guid => SqlDbType.UniqueIdentifier,
            byte[] => SqlDbType.VarBinary,
            _ => SqlDbType.NVarChar,
        };

        private static DbType ToDbType(SqlDbType t) => t switch
        {
            SqlDbType.BigInt => DbType.Int64,
            SqlDbType.Binary or SqlDbType.VarBinary or SqlDbType.Image or SqlDbType.Timestamp => DbType.Binary,
            SqlDbType.Bit => DbType.Boolean,
            SqlDbType.Char or SqlDbType.VarChar or SqlDbType.Text => DbType.AnsiString,
            SqlDbType.Date => DbType.Date,
            SqlDbType.DateTime or SqlDbType.SmallDateTime => DbType.DateTime,
            SqlDbType.DateTime2 => DbType.DateTime2,
            SqlDbType.DateTimeOffset => DbType.DateTimeOffset,
            SqlDbType.Decimal or SqlDbType.Money or SqlDbType.SmallMoney => DbType.Decimal,
            SqlDbType.Float => DbType.Double,
            SqlDbType.Int => DbType.Int32,
            SqlDbType.Real => DbType.Single,
            SqlDbType.SmallInt => DbType.Int16,
            SqlDbType.Time => DbType.Time,
            SqlDbType.TinyInt => DbType.Byte,
            SqlDbType.UniqueIdentifier => DbType.Guid,
            _ => DbType.String,
        };

        /// <summary>The MySqlConnector parameter that carries this one to MariaDB.</summary>
        internal MySqlParameter ToMySql() => SqlServerStandIn.ParameterConversion.ToMySql(this);
    }
}

namespace SqlServerStandIn
{
    using Microsoft.Data.SqlClient;

    internal static class ParameterConversion
    {
        public static string NormalizeName(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;
            return name[0] is '@' or '?' or ':' ? "@" + name[1..] : "@" + name;
        }

        public static object ConvertValue(object? value) => value switch
        {
            null => DBNull.Value,
            char c => c.ToString(),
            System.Data.SqlTypes.INullable n when n.IsNull => DBNull.Value,
            _ => value,
        };

        public static MySqlParameter ToMySql(DbParameter p)
        {
            if (p is MySqlParameter mp) return mp;
            var r = new MySqlParameter
            {
                ParameterName = NormalizeName(p.ParameterName),
                Value = ConvertValue(p.Value),
                Direction = p.Direction,
            };
            // Only name, value, direction and, for null values, DbType reach MariaDB. Size,
            // Precision and Scale are kept but never sent, so a string longer than Size is not cut
            // to Size as SqlClient does.
            if (p.Value is null or DBNull && p is SqlParameter sp)
                r.DbType = sp.DbType;
            return r;
        }
    }
}
