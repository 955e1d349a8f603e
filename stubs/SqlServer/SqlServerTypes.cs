// Stand-in for SQL Server's client/EF provider running on MariaDB: maps SQL Server data type
// names (column types, CAST targets, procedure parameter types) to their MariaDB equivalents.
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

/// <summary>SQL Server type names → MariaDB type names.</summary>
public static partial class SqlServerTypes
{
    [GeneratedRegex(@"^\s*([A-Za-z_][A-Za-z0-9_ ]*?)\s*(?:\(\s*([^)]*?)\s*\))?\s*$")]
    private static partial Regex TypeRegex();

    /// <summary>Splits "nvarchar(250)" into ("nvarchar", ["250"]).</summary>
    public static bool TryParse(string storeType, out string baseName, out string[] args)
    {
        var m = TypeRegex().Match(storeType);
        if (!m.Success)
        {
            baseName = "";
            args = Array.Empty<string>();
            return false;
        }
        baseName = Regex.Replace(m.Groups[1].Value.Trim().ToLowerInvariant(), @"\s+", " ");
        args = m.Groups[2].Success && m.Groups[2].Value.Length > 0
            ? m.Groups[2].Value.Split(',').Select(a => a.Trim().ToLowerInvariant()).ToArray()
            : Array.Empty<string>();
        return true;
    }

    private static int? Num(string[] args, int i)
        => args.Length > i && int.TryParse(args[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : null;

    private static bool IsMax(string[] args) => args.Length == 1 && args[0] == "max";

    /// <summary>
    /// Column type for DDL and for EF's type mapping, e.g. nvarchar(max) → longtext,
    /// datetime2(0) → datetime(6), bit → tinyint(1). Returns null for a name that is not a SQL
    /// Server type this stand-in rewrites (it is then used as it is).
    /// </summary>
    public static string? ToColumnType(string? sqlServerType)
    {
        if (string.IsNullOrWhiteSpace(sqlServerType) || !TryParse(sqlServerType, out var b, out var a))
            return null;
        switch (b)
        {
            case "nvarchar":
            case "varchar":
            case "national character varying":
            case "character varying":
                if (a.Length == 0 || IsMax(a)) return "longtext";
                return Num(a, 0) is int n ? $"varchar({n})" : "longtext";
            case "nchar":
            case "char":
            case "national character":
            case "character":
                return Num(a, 0) is int c ? $"char({c})" : "char(1)";
            case "text":
            case "ntext":
            case "xml":
                return "longtext";
            case "sysname":
                return "varchar(128)";
            case "varbinary":
                if (a.Length == 0 || IsMax(a)) return "longblob";
                return Num(a, 0) is int vb ? $"varbinary({vb})" : "longblob";
            case "binary":
                return Num(a, 0) is int bn ? $"binary({bn})" : "binary(1)";
            case "image":
                return "longblob";
            case "datetime2":
            case "datetime":
            case "smalldatetime":
            case "datetimeoffset":
                return "datetime(6)";
            case "date":
                return "date";
            case "time":
                return "time(6)";
            case "bit":
                return "tinyint(1)";
            case "tinyint":
                return a.Length == 0 ? "tinyint unsigned" : null; // tinyint(1) is MariaDB's own (bool)
            case "smallint":
                return "smallint";
            case "int":
            case "integer":
                return "int";
            case "bigint":
                return "bigint";
            case "float":
                return Num(a, 0) is int fp && fp <= 24 ? "float" : "double";
            case "real":
                return "float";
            case "decimal":
            case "numeric":
            case "dec":
                if (a.Length == 0) return "decimal(18,0)";
                return $"decimal({Num(a, 0) ?? 18},{Num(a, 1) ?? 0})";
            case "money":
                return "decimal(19,4)";
            case "smallmoney":
                return "decimal(10,4)";
            case "uniqueidentifier":
                return "char(36)";
            default:
                return null;
        }
    }

    /// <summary>Type of a procedure parameter or local variable, e.g. NVARCHAR(20) → VARCHAR(20).</summary>
    public static string ToVariableType(string sqlServerType, out int? maxLength)
    {
        maxLength = null;
        if (!TryParse(sqlServerType, out var b, out var a))
            return sqlServerType;
        switch (b)
        {
            case "nvarchar":
            case "varchar":
            case "nchar":
            case "char":
                if (a.Length == 0) { maxLength = 1; return "VARCHAR(1)"; }
                if (IsMax(a)) return "LONGTEXT";
                if (Num(a, 0) is int n) { maxLength = n; return $"VARCHAR({n})"; }
                return "LONGTEXT";
            case "datetime":
            case "datetime2":
            case "smalldatetime":
            case "datetimeoffset":
                return "DATETIME(6)";
            default:
                var col = ToColumnType(sqlServerType);
                return col?.ToUpperInvariant() ?? sqlServerType.ToUpperInvariant();
        }
    }

    /// <summary>
    /// Target of CAST/CONVERT: int → SIGNED, varchar(n) → CHAR(n), float(53) → DOUBLE, …
    /// Returns null when the name is not a SQL Server type (left as written).
    /// </summary>
    public static string? ToCastType(string sqlServerType)
    {
        if (!TryParse(sqlServerType, out var b, out var a))
            return null;
        switch (b)
        {
            case "int":
            case "integer":
            case "bigint":
            case "smallint":
            case "bit":
                return "SIGNED";
            case "tinyint":
                return "UNSIGNED";
            case "varchar":
            case "nvarchar":
            case "char":
            case "nchar":
            case "text":
            case "ntext":
            case "sysname":
                if (a.Length == 1 && Num(a, 0) is int n) return $"CHAR({n})";
                return "CHAR";
            case "float":
                return Num(a, 0) is int fp && fp <= 24 ? "FLOAT" : "DOUBLE";
            case "real":
                return "FLOAT";
            case "decimal":
            case "numeric":
                if (a.Length == 0) return "DECIMAL(18,0)";
                return $"DECIMAL({Num(a, 0) ?? 18},{Num(a, 1) ?? 0})";
            case "money":
                return "DECIMAL(19,4)";
            case "smallmoney":
                return "DECIMAL(10,4)";
            case "date":
                return "DATE";
            case "datetime":
                return a.Length == 0 ? "DATETIME(3)" : null; // datetime(n) is MariaDB's own
            case "datetime2":
            case "smalldatetime":
            case "datetimeoffset":
                return "DATETIME(6)";
            case "time":
                return "TIME(6)";
            case "uniqueidentifier":
                return "CHAR(36)";
            case "varbinary":
            case "binary":
            case "image":
                return "BINARY";
            default:
                return null;
        }
    }

    /// <summary>True for the character types (CONVERT to one of these with a date style formats a date).</summary>
    public static bool IsCharacterType(string baseName)
        => baseName is "varchar" or "nvarchar" or "char" or "nchar" or "text" or "ntext" or "sysname";

    /// <summary>True for date/time types (CONVERT to one of these with a style parses a string).</summary>
    public static bool IsDateType(string baseName)
        => baseName is "date" or "datetime" or "datetime2" or "smalldatetime" or "datetimeoffset";

    /// <summary>Whether a bare word names a SQL Server data type (used to recognise CONVERT(type, …)).</summary>
    public static bool IsTypeName(string word)
        => ToCastType(word) != null || word.Equals("xml", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Rewrites a store type for EF's type mapping lookup. Splits the MariaDB type into the parts
    /// RelationalTypeMappingInfo carries.
    /// </summary>
    public static bool TryGetMappingParts(string sqlServerType, out string storeType, out string baseName,
        out int? size, out int? precision, out int? scale)
    {
        storeType = "";
        baseName = "";
        size = precision = scale = null;
        var t = ToColumnType(sqlServerType);
        if (t == null) return false;
        storeType = t;
        TryParse(t, out baseName, out var args);
        switch (baseName)
        {
            case "varchar":
            case "char":
            case "varbinary":
            case "binary":
                size = Num(args, 0);
                break;
            case "decimal":
                precision = Num(args, 0);
                scale = Num(args, 1);
                break;
            case "datetime":
            case "time":
                precision = Num(args, 0);
                break;
        }
        return true;
    }
}
