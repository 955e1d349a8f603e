// Stand-in for SQL Server's client (Microsoft.Data.SqlClient.SqlException) running on MariaDB:
// errors of the MariaDB server and of the stand-in surface as SqlException.
using System.Data.Common;
using MySqlConnector;

namespace Microsoft.Data.SqlClient
{
    /// <summary>An error returned by the database (here: the MariaDB server behind the stand-in).</summary>
    public sealed class SqlException : DbException
    {
        internal SqlException(string message, int number, Exception? innerException)
            : base(message, innerException)
        {
            Number = number;
        }

        /// <summary>SQL Server error number (MariaDB errors are mapped to the nearest SQL Server number).</summary>
        public int Number { get; }
        public byte Class => 16;
        public byte State => 1;
        public int LineNumber => 1;
        public string Procedure => "";
        public string Server => "";
        public override int ErrorCode => unchecked((int)0x80131904);
    }
}

namespace SqlServerStandIn
{
    using Microsoft.Data.SqlClient;

    internal static class SqlExceptions
    {
        public static SqlException Create(string message, int number, Exception? inner = null) => new(message, number, inner);

        /// <summary>MariaDB error → SqlException with the SQL Server error number of the same fault.</summary>
        public static SqlException From(MySqlException ex)
        {
            int number = ex.ErrorCode switch
            {
                MySqlErrorCode.NoSuchTable => 208,
                MySqlErrorCode.BadFieldError => 207,
                MySqlErrorCode.DuplicateKeyEntry => 2627,
                MySqlErrorCode.NoReferencedRow2 or MySqlErrorCode.RowIsReferenced2 or MySqlErrorCode.NoReferencedRow or MySqlErrorCode.RowIsReferenced => 547,
                MySqlErrorCode.ParseError => 102,
                MySqlErrorCode.StoredProcedureDoesNotExist => 2812,
                MySqlErrorCode.StoredProcedureAlreadyExists or MySqlErrorCode.TableExists => 2714,
                MySqlErrorCode.LockDeadlock => 1205,
                MySqlErrorCode.LockWaitTimeout => 1222,
                MySqlErrorCode.ColumnCannotBeNull => 515,
                MySqlErrorCode.DataTooLong => 8152,
                MySqlErrorCode.WarningDataOutOfRange => 8115,
                MySqlErrorCode.DivisionByZero => 8134,
                MySqlErrorCode.UnknownProcedure => 2812,
                _ => 50000 + (int)ex.ErrorCode,
            };
            return new SqlException(ex.Message, number, ex);
        }

        public static Exception Wrap(Exception ex) => ex switch
        {
            MySqlException m => From(m),
            TSqlNotSupportedException n => new SqlException(n.Message, 102, n),
            _ => ex,
        };
    }
}
