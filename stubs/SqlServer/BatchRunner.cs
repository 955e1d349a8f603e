// Stand-in for SQL Server's client/EF provider running on MariaDB: runs a translated T-SQL batch
// on a MySqlConnector connection, and keeps the stored-procedure catalog (__sp_catalog) that
// answers sys.procedures and OBJECT_ID(…, 'P') and supplies declared parameter defaults.
using System.Data;
using System.Text;
using System.Text.Json;
using Microsoft.Data.SqlClient;
using MySqlConnector;

namespace SqlServerStandIn;

internal static class BatchRunner
{
    private const string Catalog = TSqlTranslator.CatalogTable;

    private const string CreateCatalogSql =
        "CREATE TABLE IF NOT EXISTS `" + Catalog + "` (" +
        "`object_id` INT NOT NULL AUTO_INCREMENT PRIMARY KEY, " +
        "`name` VARCHAR(128) NOT NULL, " +
        "`definition` LONGTEXT NOT NULL, " +
        "`params` LONGTEXT NOT NULL, " +
        "`type` CHAR(2) NOT NULL DEFAULT 'P', " +
        "`type_desc` VARCHAR(60) NOT NULL DEFAULT 'SQL_STORED_PROCEDURE', " +
        "`create_date` DATETIME(3) NOT NULL DEFAULT CURRENT_TIMESTAMP(3), " +
        "`modify_date` DATETIME(3) NOT NULL DEFAULT CURRENT_TIMESTAMP(3), " +
        "UNIQUE KEY `ux_name` (`name`)) CHARACTER SET utf8mb4";

    /// <summary>Result of running a batch: a reader over the last statement group when asked for.</summary>
    internal sealed record RunResult(MySqlCommand? Command, MySqlDataReader? Reader, int RecordsAffected);

    private static MySqlCommand NewCommand(MySqlConnection conn, MySqlTransaction? tx, string sql, int timeout)
        => new(sql, conn, tx) { CommandTimeout = timeout };

    private static bool IsMissingCatalog(MySqlException ex)
        => ex.ErrorCode == MySqlErrorCode.NoSuchTable && ex.Message.Contains(Catalog, StringComparison.OrdinalIgnoreCase);

    private static async Task EnsureCatalogAsync(MySqlConnection conn, MySqlTransaction? tx, bool sync, CancellationToken ct)
    {
        // Catalog commands always use a fixed 30-second timeout and ignore the timeout passed in
        // for the batch.
        using var cmd = NewCommand(conn, tx, CreateCatalogSql, 30);
        if (sync) cmd.ExecuteNonQuery(); else await cmd.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
    }

    /// <summary>Runs an action that reads the catalog; creates the catalog table once if it is missing.</summary>
    private static async Task<T> WithCatalogAsync<T>(MySqlConnection conn, MySqlTransaction? tx, bool sync, CancellationToken ct, Func<Task<T>> action)
    {
        try
        {
            return await action().ConfigureAwait(false);
        }
        catch (MySqlException ex) when (IsMissingCatalog(ex))
        {
            await EnsureCatalogAsync(conn, tx, sync, ct).ConfigureAwait(false);
            return await action().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Runs a translated batch. Consecutive plain statements run as one multi-statement command;
    /// procedure DDL and EXEC go through the catalog. With wantReader, the last group of plain
    /// statements is returned as an open reader (its result sets are the batch's result sets).
    /// </summary>
    public static async Task<RunResult> RunAsync(MySqlConnection conn, MySqlTransaction? tx, TranslatedBatch batch,
        IReadOnlyList<MySqlParameter> parameters, int timeout, CommandBehavior behavior, bool wantReader, bool sync, CancellationToken ct)
    {
        // Resolve EXEC into CALL statements so that their result sets can be read.
        var actions = new List<BatchAction>();
        var extraParams = new List<MySqlParameter>();
        foreach (var a in batch.Actions)
        {
            if (a is ExecProcedureAction exec)
            {
                var decl = await LookupAsync(conn, tx, exec.Name, sync, ct).ConfigureAwait(false)
                           ?? throw SqlExceptions.Create($"Could not find stored procedure '{exec.Name}'.", 2812);
                actions.Add(new SqlAction(BuildExecCall(exec, decl)));
            }
            else actions.Add(a);
        }

        // Only the last run of plain statements can hand rows back; earlier runs go through
        // ExecuteNonQuery below, so their result sets are dropped, whereas SQL Server returns the
        // result sets of every statement in a batch.
        int lastSqlGroupStart = -1;
        for (int i = actions.Count - 1; i >= 0; i--)
        {
            if (actions[i] is SqlAction) lastSqlGroupStart = i;
            else if (lastSqlGroupStart >= 0) break;
        }

        int affected = 0;
        bool any = false;
        int idx = 0;
        while (idx < actions.Count)
        {
            var a = actions[idx];
            if (a is SqlAction)
            {
                int start = idx;
                var sb = new StringBuilder();
                while (idx < actions.Count && actions[idx] is SqlAction s)
                {
                    if (sb.Length > 0) sb.Append(";\n");
                    sb.Append(s.Sql);
                    idx++;
                }
                var cmd = NewCommand(conn, tx, sb.ToString(), timeout);
                foreach (var p in parameters.Concat(extraParams)) cmd.Parameters.Add(p.Clone());
                if (wantReader && start == lastSqlGroupStart)
                {
                    try
                    {
                        MySqlDataReader reader;
                        try
                        {
                            reader = sync ? cmd.ExecuteReader(behavior) : await cmd.ExecuteReaderAsync(behavior, ct).ConfigureAwait(false);
                        }
                        catch (MySqlException ex) when (batch.UsesCatalog && IsMissingCatalog(ex))
                        {
                            await EnsureCatalogAsync(conn, tx, sync, ct).ConfigureAwait(false);
                            reader = sync ? cmd.ExecuteReader(behavior) : await cmd.ExecuteReaderAsync(behavior, ct).ConfigureAwait(false);
                        }
                        return new RunResult(cmd, reader, affected);
                    }
                    catch
                    {
                        await cmd.DisposeAsync().ConfigureAwait(false);
                        throw;
                    }
                }
                await using (cmd.ConfigureAwait(false))
                {
                    int n = batch.UsesCatalog
                        ? await WithCatalogAsync(conn, tx, sync, ct, async () => sync ? cmd.ExecuteNonQuery() : await cmd.ExecuteNonQueryAsync(ct).ConfigureAwait(false)).ConfigureAwait(false)
                        : sync ? cmd.ExecuteNonQuery() : await cmd.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
                    if (n >= 0) { affected += n; any = true; }
                }
                continue;
            }
            switch (a)
            {
                case CreateProcedureAction cp:
                    await CreateProcedureAsync(conn, tx, cp, sync, ct).ConfigureAwait(false);
                    break;
                case DropProcedureAction dp:
                    await DropProcedureAsync(conn, tx, dp, sync, ct).ConfigureAwait(false);
                    break;
            }
            idx++;
        }
        if (wantReader)
        {
            // No statement produced rows: hand back an empty reader.
            var cmd = NewCommand(conn, tx, "SELECT 1 FROM DUAL WHERE 1 = 0", timeout);
            // This reader has one column and no rows, whereas a SqlClient reader for a batch with
            // no result set reports zero fields.
            var reader = sync ? cmd.ExecuteReader(behavior) : await cmd.ExecuteReaderAsync(behavior, ct).ConfigureAwait(false);
            return new RunResult(cmd, reader, any ? affected : -1);
        }
        return new RunResult(null, null, any ? affected : -1);
    }

    private static string Quote(string name) => "`" + name.Replace("`", "``") + "`";

    private static async Task<bool> ExistsAsync(MySqlConnection conn, MySqlTransaction? tx, string name, bool sync, CancellationToken ct)
    {
        using var cmd = NewCommand(conn, tx, $"SELECT COUNT(*) FROM `{Catalog}` WHERE name = @name", 30);
        cmd.Parameters.AddWithValue("@name", name);
        try
        {
            var o = sync ? cmd.ExecuteScalar() : await cmd.ExecuteScalarAsync(ct).ConfigureAwait(false);
            return Convert.ToInt64(o) > 0;
        }
        catch (MySqlException ex) when (IsMissingCatalog(ex))
        {
            return false;
        }
    }

    private static async Task CreateProcedureAsync(MySqlConnection conn, MySqlTransaction? tx, CreateProcedureAction cp, bool sync, CancellationToken ct)
    {
        await EnsureCatalogAsync(conn, tx, sync, ct).ConfigureAwait(false);
        bool exists = await ExistsAsync(conn, tx, cp.Name, sync, ct).ConfigureAwait(false);
        if (exists && !cp.OrAlter)
            throw SqlExceptions.Create($"There is already an object named '{cp.Name}' in the database.", 2714);
        if (cp.OrAlter)
        {
            using var drop = NewCommand(conn, tx, "DROP PROCEDURE IF EXISTS " + Quote(cp.Name), 30);
            if (sync) drop.ExecuteNonQuery(); else await drop.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
        }
        using (var create = NewCommand(conn, tx, cp.CreateSql, 30))
        {
            if (sync) create.ExecuteNonQuery(); else await create.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
        }
        using var save = NewCommand(conn, tx,
            $"INSERT INTO `{Catalog}` (name, definition, params) VALUES (@name, @definition, @params) " +
            "ON DUPLICATE KEY UPDATE definition = VALUES(definition), params = VALUES(params), modify_date = CURRENT_TIMESTAMP(3)", 30);
        save.Parameters.AddWithValue("@name", cp.Name);
        save.Parameters.AddWithValue("@definition", cp.Definition);
        save.Parameters.AddWithValue("@params", JsonSerializer.Serialize(cp.Parameters));
        if (sync) save.ExecuteNonQuery(); else await save.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
    }

    private static async Task DropProcedureAsync(MySqlConnection conn, MySqlTransaction? tx, DropProcedureAction dp, bool sync, CancellationToken ct)
    {
        bool exists = await ExistsAsync(conn, tx, dp.Name, sync, ct).ConfigureAwait(false);
        if (!exists && !dp.IfExists)
            throw SqlExceptions.Create($"Cannot drop the procedure '{dp.Name}', because it does not exist or you do not have permission.", 3701);
        using (var drop = NewCommand(conn, tx, "DROP PROCEDURE IF EXISTS " + Quote(dp.Name), 30))
        {
            if (sync) drop.ExecuteNonQuery(); else await drop.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
        }
        if (exists)
        {
            using var del = NewCommand(conn, tx, $"DELETE FROM `{Catalog}` WHERE name = @name", 30);
            del.Parameters.AddWithValue("@name", dp.Name);
            if (sync) del.ExecuteNonQuery(); else await del.ExecuteNonQueryAsync(ct).ConfigureAwait(false);
        }
    }

    /// <summary>Declared parameters of a catalogued procedure, or null when there is none of that name.</summary>
    public static async Task<List<ProcParam>?> LookupAsync(MySqlConnection conn, MySqlTransaction? tx, string name, bool sync, CancellationToken ct)
    {
        using var cmd = NewCommand(conn, tx, $"SELECT params FROM `{Catalog}` WHERE name = @name", 30);
        cmd.Parameters.AddWithValue("@name", name);
        try
        {
            var o = sync ? cmd.ExecuteScalar() : await cmd.ExecuteScalarAsync(ct).ConfigureAwait(false);
            if (o is not string json) return null;
            return JsonSerializer.Deserialize<List<ProcParam>>(json) ?? new List<ProcParam>();
        }
        catch (MySqlException ex) when (IsMissingCatalog(ex))
        {
            return null;
        }
    }

    private static string Arg(ProcParam p, string valueSql)
        => p.MaxLength is int n ? $"LEFT({valueSql}, {n})" : valueSql;

    /// <summary>
    /// CALL for CommandType.StoredProcedure: binds the supplied parameters by name and fills in
    /// the declared defaults of the others.
    /// </summary>
    public static string BuildCall(string procName, List<ProcParam> decl, IReadOnlyList<MySqlParameter> supplied, List<MySqlParameter> callParams)
    {
        var byName = new Dictionary<string, MySqlParameter>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in supplied)
        {
            // Return-value parameters are skipped and never receive the procedure's return status,
            // which SQL Server writes into them.
            if (p.Direction == ParameterDirection.ReturnValue) continue;
            byName[p.ParameterName.TrimStart('@', '?')] = p;
        }
        var args = new List<string>();
        int k = 0;
        foreach (var d in decl)
        {
            if (byName.Remove(d.Name, out var given))
            {
                // The call binds a clone, so an output parameter the caller supplied gets no value
                // after the call, whereas SqlCommand fills in output parameters.
                var clone = given.Clone();
                clone.ParameterName = "@__sp" + (k++);
                callParams.Add(clone);
                args.Add(Arg(d, clone.ParameterName));
            }
            else if (d.HasDefault)
            {
                args.Add(Arg(d, d.DefaultSql ?? "NULL"));
            }
            else
            {
                throw SqlExceptions.Create(
                    $"Procedure or function '{procName}' expects parameter '@{d.Name}', which was not supplied.", 201);
            }
        }
        if (byName.Count > 0)
        {
            var extra = byName.Keys.First();
            throw SqlExceptions.Create($"@{extra} is not a parameter for procedure {procName}.", 8145);
        }
        return $"CALL {Quote(procName)}({string.Join(", ", args)})";
    }

    private static string BuildExecCall(ExecProcedureAction exec, List<ProcParam> decl)
    {
        var values = new string?[decl.Count];
        int pos = 0;
        foreach (var a in exec.Args)
        {
            if (a.Name == null)
            {
                if (pos >= decl.Count)
                    throw SqlExceptions.Create($"Procedure or function {exec.Name} has too many arguments specified.", 8144);
                values[pos++] = a.ValueSql;
            }
            else
            {
                int i = decl.FindIndex(d => d.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase));
                if (i < 0) throw SqlExceptions.Create($"@{a.Name} is not a parameter for procedure {exec.Name}.", 8145);
                values[i] = a.ValueSql;
            }
        }
        var args = new List<string>();
        for (int i = 0; i < decl.Count; i++)
        {
            if (values[i] != null) args.Add(Arg(decl[i], values[i]!));
            else if (decl[i].HasDefault) args.Add(Arg(decl[i], decl[i].DefaultSql ?? "NULL"));
            else throw SqlExceptions.Create($"Procedure or function '{exec.Name}' expects parameter '@{decl[i].Name}', which was not supplied.", 201);
        }
        return $"CALL {Quote(exec.Name)}({string.Join(", ", args)})";
    }
}
