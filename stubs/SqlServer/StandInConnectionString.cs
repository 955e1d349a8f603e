// Stand-in for SQL Server's client/EF provider running on MariaDB: reads a SQL Server style
// connection string (Server=host,port;Database=…;User Id=…;Password=…) and builds the
// MySqlConnector connection string for the local MariaDB server.
using System.Data.Common;
using System.Globalization;
using MySqlConnector;

namespace SqlServerStandIn;

public static class StandInConnectionString
{
    /// <summary>Port used when the Server value names none (the port start-mariadb.sh uses).</summary>
    public const uint DefaultPort = 3310;

    public static string ToMySql(string? sqlServerConnectionString)
    {
        if (string.IsNullOrWhiteSpace(sqlServerConnectionString)) return "";
        var src = new DbConnectionStringBuilder { ConnectionString = sqlServerConnectionString };
        var b = new MySqlConnectionStringBuilder
        {
            Server = "127.0.0.1",
            Port = DefaultPort,
            AllowUserVariables = true,
            AllowLoadLocalInfile = false,
            SslMode = MySqlSslMode.None,
            CharacterSet = "utf8mb4",
            IgnoreCommandTransaction = true,
            ConvertZeroDateTime = true,
            DefaultCommandTimeout = 30,
        };
        foreach (string key in src.Keys)
        {
            var value = Convert.ToString(src[key], CultureInfo.InvariantCulture) ?? "";
            // Keywords not listed below are skipped silently, whereas SqlConnectionStringBuilder
            // rejects an unknown keyword with ArgumentException.
            switch (key.Trim().ToLowerInvariant())
            {
                case "server":
                case "data source":
                case "address":
                case "addr":
                case "network address":
                    SetServer(b, value);
                    break;
                case "database":
                case "initial catalog":
                    b.Database = value;
                    break;
                case "user id":
                case "uid":
                case "user":
                case "username":
                case "user name":
                    b.UserID = value;
                    break;
                case "password":
                case "pwd":
                    b.Password = value;
                    break;
                case "connect timeout":
                case "connection timeout":
                case "timeout":
                    if (uint.TryParse(value, out var ct)) b.ConnectionTimeout = ct;
                    break;
                case "command timeout":
                    if (uint.TryParse(value, out var cmt)) b.DefaultCommandTimeout = cmt;
                    break;
                case "pooling":
                    // Only true or false is read here; SqlClient also accepts yes and no, which
                    // this code leaves at the default.
                    if (bool.TryParse(value, out var pool)) b.Pooling = pool;
                    break;
                case "max pool size":
                    if (uint.TryParse(value, out var max)) b.MaximumPoolSize = max;
                    break;
                case "min pool size":
                    if (uint.TryParse(value, out var min)) b.MinimumPoolSize = min;
                    break;
                case "application name":
                case "app":
                    b.ApplicationName = value;
                    break;
                // TrustServerCertificate, Encrypt, MultipleActiveResultSets, Integrated Security, … do
                // not apply to the local MariaDB server.
            }
        }
        return b.ConnectionString;
    }

    private static void SetServer(MySqlConnectionStringBuilder b, string value)
    {
        var v = value.Trim();
        foreach (var prefix in new[] { "tcp:", "np:", "lpc:" })
            if (v.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) v = v[prefix.Length..];
        string host = v;
        var comma = v.LastIndexOf(',');
        if (comma >= 0)
        {
            host = v[..comma].Trim();
            if (uint.TryParse(v[(comma + 1)..].Trim(), out var port)) b.Port = port;
        }
        // host\Name loses the instance name and uses the given or default port, where SqlClient
        // looks the instance up; np: and lpc: likewise end up as TCP.
        var slash = host.IndexOf('\\');
        if (slash >= 0) host = host[..slash];
        if (host is "." or "(local)" or "(localdb)" or "") host = "127.0.0.1";
        b.Server = host;
    }
}
