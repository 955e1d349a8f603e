// Stand-in for SQL Server's client/EF provider running on MariaDB: translates the T-SQL that the
// app sends (ADO.NET command text, EF raw SQL, migrationBuilder.Sql) into MariaDB SQL.
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

/// <summary>What one T-SQL batch turns into, in order.</summary>
public sealed record TranslatedBatch(IReadOnlyList<BatchAction> Actions, bool UsesCatalog);

public abstract record BatchAction;

/// <summary>One MariaDB statement.</summary>
public sealed record SqlAction(string Sql) : BatchAction;

/// <summary>CREATE [OR ALTER] PROCEDURE: CreateSql is the MariaDB CREATE PROCEDURE statement.</summary>
public sealed record CreateProcedureAction(string Name, bool OrAlter, IReadOnlyList<ProcParam> Parameters,
    string CreateSql, string Definition) : BatchAction;

public sealed record DropProcedureAction(string Name, bool IfExists) : BatchAction;

/// <summary>EXEC name args (outside a procedure body).</summary>
public sealed record ExecProcedureAction(string Name, IReadOnlyList<ExecArg> Args) : BatchAction;

public sealed record ExecArg(string? Name, string ValueSql);

/// <summary>A declared procedure parameter (kept in the stand-in's procedure catalog).</summary>
public sealed class ProcParam
{
    public string Name { get; set; } = "";
    public string SqlServerType { get; set; } = "";
    public string MariaDbType { get; set; } = "";
    public bool HasDefault { get; set; }
    public string? DefaultSql { get; set; }
    public int? MaxLength { get; set; }
    public bool IsOutput { get; set; }
    public string LocalName => "_p_" + Name;
}

/// <summary>Raised for T-SQL the stand-in cannot express in MariaDB.</summary>
public sealed class TSqlNotSupportedException : NotSupportedException
{
    public TSqlNotSupportedException(string message) : base("SQL Server stand-in: " + message) { }
}

/// <summary>
/// T-SQL → MariaDB translator. Works on tokens (string literals and quoted names are never
/// touched by a rewrite) and on the parenthesis tree of each statement. It covers the T-SQL the
/// app's own SQL uses: brackets, dbo., ISNULL, CONVERT(…, style), CAST targets, TOP,
/// OUTER APPLY (SELECT TOP 1 …), DATEADD, GETDATE(), '…' + x string concatenation,
/// CREATE OR ALTER VIEW, IF OBJECT_ID(…) IS NOT NULL DROP …, table hints, SET NOCOUNT,
/// OFFSET … FETCH, statements without semicolons, CREATE PROCEDURE, sys.procedures, OBJECT_ID.
/// </summary>
public sealed class TSqlTranslator
{
    public const string CatalogTable = "__sp_catalog";
    private const string ProcLabel = "__proc";

    private readonly List<Tok> _toks;
    private readonly bool _escape;
    private bool _usesCatalog;
    private int _hoistCounter;
    private int _loopCounter;

    private TSqlTranslator(string source, bool escapeBackslashes)
    {
        _toks = TSqlLexer.Tokenize(source);
        _escape = escapeBackslashes;
    }

    /// <summary>Translates one T-SQL batch.</summary>
    /// <param name="escapeBackslashes">false for raw SQL that EF may have wrapped in its own MariaDB SQL.</param>
    public static TranslatedBatch Translate(string tsql, bool escapeBackslashes = true)
    {
        var key = (escapeBackslashes ? "1" : "0") + tsql;
        if (Cache.TryGetValue(key, out var cached)) return cached;
        var result = TranslateUncached(tsql, escapeBackslashes);
        if (Cache.Count > 2000) Cache.Clear();
        Cache[key] = result;
        return result;
    }

    private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, TranslatedBatch> Cache = new();

    private static TranslatedBatch TranslateUncached(string tsql, bool escapeBackslashes)
    {
        var t = new TSqlTranslator(tsql, escapeBackslashes);
        var parser = new Parser(t._toks, tsql);
        var stmts = parser.ParseAll();
        var actions = new List<BatchAction>();
        t.EmitTopLevel(stmts, actions);
        return new TranslatedBatch(actions, t._usesCatalog);
    }

    /// <summary>Translates a single expression (a column default, a procedure parameter default).</summary>
    public static string TranslateExpression(string tsqlExpression)
    {
        var t = new TSqlTranslator(tsqlExpression, true);
        var ctx = new StmtCtx(false, null);
        var nodes = TSqlLexer.BuildTree(t.PrePass(t._toks, ctx));
        t.Rewrite(nodes, ctx);
        if (ctx.Hoisted.Count > 0) throw new TSqlNotSupportedException("OFFSET/TOP in an expression");
        return TSqlLexer.Render(nodes, true);
    }

    private static readonly HashSet<string> MarkerFunctions = new(StringComparer.OrdinalIgnoreCase)
    {
        "ISNULL", "GETDATE", "SYSDATETIME", "SYSDATETIMEOFFSET", "GETUTCDATE", "SYSUTCDATETIME", "DATEADD",
        "DATEPART", "LEN", "DATALENGTH", "CHARINDEX", "IIF", "NEWID", "SCOPE_IDENTITY", "OBJECT_ID", "TRY_CAST",
        "TRY_CONVERT"
    };

    private static readonly HashSet<string> MarkerWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "TOP", "APPLY", "NOCOUNT", "TABLOCKX", "TABLOCK", "UPDLOCK", "ROWLOCK", "NOLOCK", "HOLDLOCK", "READPAST",
        "XLOCK", "PAGLOCK", "FETCH", "PRINT", "TRAN"
    };

    /// <summary>
    /// Whether SQL text shows any T-SQL construct this translator rewrites. Used for SQL that EF
    /// composed around raw SQL: EF's own MariaDB SQL has none of them, so it is left untouched.
    /// </summary>
    public static bool HasTSqlMarkers(string sql)
    {
        if (MarkerCache.TryGetValue(sql, out var known)) return known;
        var result = ScanForMarkers(sql);
        if (MarkerCache.Count > 2000) MarkerCache.Clear();
        MarkerCache[sql] = result;
        return result;
    }

    private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, bool> MarkerCache = new();

    private static bool ScanForMarkers(string sql)
    {
        var t = TSqlLexer.Tokenize(sql);
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            switch (k.Kind)
            {
                case TokKind.Quoted when k.Mark is '[' or '"':
                case TokKind.String when k.Mark == 'N':
                    return true;
                case TokKind.Variable when k.Text.StartsWith("@@", StringComparison.Ordinal):
                    return true;
                case TokKind.String when (i > 0 && t[i - 1].IsSym("+")) || (i + 1 < t.Count && t[i + 1].IsSym("+")):
                    return true;
                case TokKind.Word:
                    if (MarkerWords.Contains(k.Text)) return true;
                    bool call = i + 1 < t.Count && t[i + 1].IsSym("(");
                    if (call && MarkerFunctions.Contains(k.Text)) return true;
                    if (call && k.IsWordIn("CONVERT", "DATEDIFF") && i + 3 < t.Count && t[i + 2].Kind == TokKind.Word
                        && (SqlServerTypes.IsTypeName(t[i + 2].Text) || DateParts.ContainsKey(t[i + 2].Text)) && !t[i + 3].IsWord("USING"))
                        return true;
                    if (k.IsWord("dbo") && i + 1 < t.Count && t[i + 1].IsSym(".")) return true;
                    if (k.IsWord("OFFSET") && t.Skip(i + 1).Take(8).Any(x => x.IsWordIn("ROW", "ROWS"))) return true;
                    if (k.IsWord("AS") && i > 1 && i + 1 < t.Count && t[i + 1].Kind == TokKind.Word
                        && t[i + 1].IsWordIn("INT", "INTEGER", "BIGINT", "SMALLINT", "BIT", "VARCHAR", "NVARCHAR", "NCHAR", "FLOAT", "REAL", "DATETIME2", "MONEY", "UNIQUEIDENTIFIER", "SMALLDATETIME", "DATETIMEOFFSET"))
                        return true;
                    if (k.IsWord("WITH") && i + 2 < t.Count && t[i + 1].IsSym("(") && HintWords.Contains(t[i + 2].Text)) return true;
                    if (k.IsWord("sys") && i + 1 < t.Count && t[i + 1].IsSym(".")) return true;
                    break;
            }
        }
        return false;
    }

    /// <summary>The last part of a possibly qualified, bracketed object name ("[dbo].[X]" → "X").</summary>
    public static string ObjectName(string name)
    {
        var toks = TSqlLexer.Tokenize(name);
        var last = toks.LastOrDefault(x => x.IsName);
        return last?.Text ?? name.Trim();
    }

    // ------------------------------------------------------------------ statement tree

    private abstract class Stmt { }

    private sealed class SimpleStmt : Stmt
    {
        public List<Tok> Toks { get; }
        public SimpleStmt(List<Tok> toks) => Toks = toks;
        public Tok First => Toks[0];
    }

    private sealed class BlockStmt : Stmt
    {
        public List<Stmt> Body { get; } = new();
    }

    private sealed class IfStmt : Stmt
    {
        public List<Tok> Cond { get; init; } = new();
        public Stmt Then { get; init; } = null!;
        public Stmt? Else { get; init; }
    }

    private sealed class WhileStmt : Stmt
    {
        public List<Tok> Cond { get; init; } = new();
        public Stmt Body { get; init; } = null!;
    }

    private sealed class CreateProcStmt : Stmt
    {
        public string Name { get; init; } = "";
        public bool OrAlter { get; init; }
        public List<(ProcParam Param, List<Tok> Default)> Params { get; } = new();
        public List<Stmt> Body { get; } = new();
        public string Definition { get; init; } = "";
    }

    private sealed class NoopStmt : Stmt { }

    private static readonly HashSet<string> StatementWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "MERGE", "DROP", "CREATE", "ALTER", "SET", "DECLARE",
        "EXEC", "EXECUTE", "PRINT", "RETURN", "IF", "WHILE", "TRUNCATE", "RAISERROR", "THROW", "BREAK",
        "CONTINUE", "BEGIN", "GOTO", "COMMIT", "ROLLBACK", "USE", "GO", "WITH", "SAVE"
    };

    /// <summary>Splits a batch into statements (T-SQL needs no semicolons between them).</summary>
    private sealed class Parser
    {
        private readonly List<Tok> _t;
        private readonly string _src;
        private int _p;

        public Parser(List<Tok> toks, string source)
        {
            _t = toks;
            _src = source;
        }

        private Tok? At(int i) => i >= 0 && i < _t.Count ? _t[i] : null;
        private bool Done => _p >= _t.Count;

        public List<Stmt> ParseAll()
        {
            return ParseList(() => false);
        }

        private List<Stmt> ParseList(Func<bool> stop)
        {
            var list = new List<Stmt>();
            while (!Done)
            {
                if (_t[_p].IsSym(";")) { _p++; continue; }
                if (stop()) break;
                int before = _p;
                list.Add(ParseOne());
                if (_p == before) _p++; // never loop on a stray token
            }
            return list;
        }

        private Stmt ParseOne()
        {
            var t = _t[_p];
            if (t.Kind == TokKind.Word)
            {
                switch (t.Upper)
                {
                    case "GO":
                        _p++;
                        return new NoopStmt();
                    case "BEGIN":
                    {
                        var next = At(_p + 1);
                        if (next != null && next.IsWordIn("TRAN", "TRANSACTION"))
                        {
                            _p += 2;
                            if (At(_p) is { } nm && (nm.Kind == TokKind.Variable || (nm.IsName && !StatementWords.Contains(nm.Text)))) _p++;
                            // MariaDB keeps only one transaction open: START TRANSACTION inside an
                            // open one commits it first, and COMMIT commits at once, while SQL
                            // Server nests BEGIN TRAN and commits only when the count drops to
                            // zero.
                            return new SimpleStmt(new List<Tok> { Tok.W("START"), Tok.W("TRANSACTION") });
                        }
                        if (next != null && next.IsWord("TRY"))
                        {
                            _p += 2;
                            var block = new BlockStmt();
                            block.Body.AddRange(ParseList(() => _t[_p].IsWord("END") && At(_p + 1)?.IsWord("TRY") == true));
                            _p += 2;
                            while (!Done && _t[_p].IsSym(";")) _p++;
                            if (At(_p)?.IsWord("BEGIN") == true && At(_p + 1)?.IsWord("CATCH") == true)
                            {
                                _p += 2;
                                // The CATCH statements are parsed only to skip them, so an error
                                // inside TRY reaches the caller instead of running the CATCH block
                                // as SQL Server would.
                                ParseList(() => _t[_p].IsWord("END") && At(_p + 1)?.IsWord("CATCH") == true);
                                _p += 2;
                            }
                            return block;
                        }
                        _p++;
                        var b = new BlockStmt();
                        b.Body.AddRange(ParseList(() => _t[_p].IsWord("END")));
                        if (!Done) _p++; // END
                        return b;
                    }
                    case "IF":
                    {
                        _p++;
                        var cond = ReadCondition();
                        var then = ParseOneSkippingSemicolons();
                        Stmt? els = null;
                        int save = _p;
                        while (!Done && _t[_p].IsSym(";")) _p++;
                        if (!Done && _t[_p].IsWord("ELSE"))
                        {
                            _p++;
                            els = ParseOneSkippingSemicolons();
                        }
                        else _p = save;
                        return new IfStmt { Cond = cond, Then = then, Else = els };
                    }
                    case "WHILE":
                    {
                        _p++;
                        var cond = ReadCondition();
                        var body = ParseOneSkippingSemicolons();
                        return new WhileStmt { Cond = cond, Body = body };
                    }
                    case "CREATE":
                    case "ALTER":
                        if (IsProcHeader(out int nameAt, out bool orAlter))
                            return ParseCreateProc(nameAt, orAlter);
                        break;
                }
            }
            return ParseSimple();
        }

        private Stmt ParseOneSkippingSemicolons()
        {
            while (!Done && _t[_p].IsSym(";")) _p++;
            if (Done) return new NoopStmt();
            return ParseOne();
        }

        private bool IsProcHeader(out int nameAt, out bool orAlter)
        {
            nameAt = -1;
            orAlter = false;
            int i = _p;
            if (_t[i].IsWord("ALTER")) orAlter = true;
            i++;
            if (At(i)?.IsWord("OR") == true && At(i + 1)?.IsWordIn("ALTER", "REPLACE") == true)
            {
                orAlter = true;
                i += 2;
            }
            if (At(i)?.IsWordIn("PROC", "PROCEDURE") != true) return false;
            nameAt = i + 1;
            return true;
        }

        private List<Tok> ReadCondition()
        {
            var cond = new List<Tok>();
            int depth = 0, caseDepth = 0;
            while (!Done)
            {
                var t = _t[_p];
                if (t.IsSym("(")) depth++;
                else if (t.IsSym(")")) depth--;
                else if (depth == 0 && t.Kind == TokKind.Word)
                {
                    if (t.IsWord("CASE")) caseDepth++;
                    else if (t.IsWord("END") && caseDepth > 0) caseDepth--;
                    else if (caseDepth == 0 && cond.Count > 0 && StatementWords.Contains(t.Text)
                             && !(t.IsWord("WITH") && !IsCteStart(_p)))
                        break;
                }
                cond.Add(t);
                _p++;
            }
            return cond;
        }

        private bool IsCteStart(int i)
        {
            var name = At(i + 1);
            var after = At(i + 2);
            if (name == null || !name.IsName || after == null) return false;
            return after.IsWord("AS") || after.IsSym("(");
        }

        private Stmt ParseCreateProc(int nameAt, bool orAlter)
        {
            int createPos = _p;
            _p = nameAt;
            string name = "";
            while (!Done && _t[_p].IsName)
            {
                name = _t[_p].Text;
                _p++;
                if (!Done && _t[_p].IsSym(".")) _p++;
                else break;
            }
            if (!Done && _t[_p].IsSym(";") && At(_p + 1)?.Kind == TokKind.Number) _p += 2;

            var stmt = new CreateProcStmt
            {
                Name = name,
                OrAlter = orAlter,
                Definition = _t[createPos].Start >= 0 ? _src[_t[createPos].Start..].Trim() : "",
            };

            bool parens = !Done && _t[_p].IsSym("(");
            if (parens) _p++;
            while (!Done)
            {
                var t = _t[_p];
                if (parens && t.IsSym(")")) { _p++; break; }
                if (!parens && (t.IsWord("AS") || t.IsWord("WITH"))) break;
                if (t.IsSym(",")) { _p++; continue; }
                if (t.Kind != TokKind.Variable) throw new TSqlNotSupportedException($"unexpected '{t.Text}' in the parameters of procedure {name}");
                var p = new ProcParam { Name = t.Text.TrimStart('@') };
                _p++;
                if (!Done && _t[_p].IsWord("AS")) _p++;
                var typeToks = new List<Tok>();
                while (!Done)
                {
                    var u = _t[_p];
                    if (u.IsSym("(") && typeToks.Count > 0)
                    {
                        while (!Done) { typeToks.Add(_t[_p]); if (_t[_p].IsSym(")")) { _p++; break; } _p++; }
                        continue;
                    }
                    if (u.IsName && typeToks.Count == 0) { typeToks.Add(u); _p++; continue; }
                    if (u.IsWord("VARYING")) { _p++; continue; }
                    break;
                }
                p.SqlServerType = TSqlLexer.Render(typeToks, true);
                p.MariaDbType = SqlServerTypes.ToVariableType(p.SqlServerType, out var maxLen);
                p.MaxLength = maxLen;
                var def = new List<Tok>();
                if (!Done && _t[_p].IsSym("="))
                {
                    _p++;
                    int depth = 0;
                    while (!Done)
                    {
                        var u = _t[_p];
                        if (u.IsSym("(")) depth++;
                        else if (u.IsSym(")")) { if (depth == 0) break; depth--; }
                        else if (depth == 0 && (u.IsSym(",") || u.IsWordIn("OUT", "OUTPUT", "READONLY", "AS", "WITH"))) break;
                        def.Add(u);
                        _p++;
                    }
                    p.HasDefault = true;
                }
                while (!Done && _t[_p].IsWordIn("OUT", "OUTPUT", "READONLY"))
                {
                    if (!_t[_p].IsWord("READONLY")) p.IsOutput = true;
                    _p++;
                }
                stmt.Params.Add((p, def));
            }
            // WITH RECOMPILE / EXECUTE AS … options
            if (!Done && _t[_p].IsWord("WITH"))
                while (!Done && !_t[_p].IsWord("AS")) _p++;
            if (Done || !_t[_p].IsWord("AS"))
                throw new TSqlNotSupportedException($"expected AS after the parameters of procedure {name}");
            _p++;
            var body = ParseList(() => false);
            if (body.Count == 1 && body[0] is BlockStmt only) stmt.Body.AddRange(only.Body);
            else stmt.Body.AddRange(body);
            return stmt;
        }

        private Stmt ParseSimple()
        {
            var list = new List<Tok>();
            int depth = 0, caseDepth = 0;
            string kind = _t[_p].Upper;
            bool cteMain = false, insertHasSource = false, updateHasSet = false;
            while (!Done)
            {
                var t = _t[_p];
                if (t.IsSym("(")) depth++;
                else if (t.IsSym(")"))
                {
                    if (depth == 0) break;
                    depth--;
                }
                else if (depth == 0)
                {
                    if (t.IsSym(";")) break;
                    if (list.Count > 0 && t.Kind == TokKind.Word)
                    {
                        var prev = list[^1];
                        var u = t.Upper;
                        if (u == "CASE") caseDepth++;
                        else if (u == "END")
                        {
                            if (caseDepth == 0) break;
                            caseDepth--;
                        }
                        else if (u == "ELSE" && caseDepth == 0) break;
                        else if (caseDepth == 0)
                        {
                            if (IsStatementStart(_p, prev, kind, cteMain, insertHasSource, updateHasSet)) break;
                            if (kind == "WITH" && !cteMain && u is "SELECT" or "INSERT" or "UPDATE" or "DELETE" or "MERGE")
                            {
                                cteMain = true;
                                kind = u;
                            }
                            else if (kind == "INSERT" && u is "SELECT" or "VALUES" or "EXEC" or "EXECUTE" or "DEFAULT") insertHasSource = true;
                            else if (kind == "UPDATE" && u == "SET") updateHasSet = true;
                        }
                    }
                }
                list.Add(t);
                _p++;
            }
            return list.Count == 0 ? new NoopStmt() : new SimpleStmt(list);
        }

        private bool IsStatementStart(int i, Tok prev, string kind, bool cteMain, bool insertHasSource, bool updateHasSet)
        {
            var t = _t[i];
            string? pu = prev.Kind == TokKind.Word ? prev.Upper : null;
            switch (t.Upper)
            {
                case "SELECT":
                    if (pu is "UNION" or "ALL" or "EXCEPT" or "INTERSECT" or "AS" or "DISTINCT" or "FOR") return false;
                    if (kind == "INSERT" && !insertHasSource) return false;
                    if (kind == "WITH" && !cteMain) return false;
                    return true;
                case "INSERT":
                case "UPDATE":
                case "DELETE":
                case "MERGE":
                    if (pu is "ON" or "FOR" or "AFTER" or "OF" or "INSTEAD" or "GRANT" or "REVOKE" or "DENY") return false;
                    if (prev.IsSym(",")) return false;
                    if (kind == "WITH" && !cteMain) return false;
                    if (kind is "GRANT" or "REVOKE" or "DENY" or "MERGE") return false;
                    return true;
                case "SET":
                    if (kind is "UPDATE" or "MERGE" or "ALTER" or "CREATE") return kind == "UPDATE" && updateHasSet;
                    if (pu is "DELETE" or "UPDATE" or "CHARACTER") return false;
                    return true;
                case "IF":
                    return pu is not ("TABLE" or "VIEW" or "PROCEDURE" or "PROC" or "FUNCTION" or "INDEX" or "TRIGGER"
                        or "DATABASE" or "SCHEMA" or "COLUMN" or "CONSTRAINT" or "TEMPORARY" or "SEQUENCE" or "EXISTS" or "USER");
                case "EXEC":
                case "EXECUTE":
                    if (kind == "INSERT" && !insertHasSource) return false;
                    if (pu is "GRANT" or "REVOKE" or "DENY" or "AS") return false;
                    return true;
                case "USE":
                    return At(i + 1)?.IsWordIn("INDEX", "KEY") != true;
                case "DECLARE":
                case "PRINT":
                case "RETURN":
                case "WHILE":
                case "BEGIN":
                case "TRUNCATE":
                case "RAISERROR":
                case "THROW":
                case "BREAK":
                case "CONTINUE":
                case "GOTO":
                case "GO":
                case "SAVE":
                    return true;
                case "COMMIT":
                case "ROLLBACK":
                    return pu != "ON"; // ON COMMIT …
                case "DROP":
                    return kind != "ALTER";
                case "CREATE":
                    return pu != "OR";
                case "ALTER":
                    return pu != "OR" && kind != "ALTER";
                case "WITH":
                    if (!IsCteStart(i)) return false;
                    return pu != "AS";
                default:
                    return false;
            }
        }
    }

    // ------------------------------------------------------------------ emitting

    private sealed class StmtCtx
    {
        public bool InProc { get; }
        public Dictionary<string, string>? ParamMap { get; }
        public List<(string Name, List<Node> Expr)> Hoisted { get; } = new();
        public StmtCtx(bool inProc, Dictionary<string, string>? paramMap)
        {
            InProc = inProc;
            ParamMap = paramMap;
        }
    }

    private void EmitTopLevel(List<Stmt> stmts, List<BatchAction> actions)
    {
        foreach (var s in stmts)
        {
            if (!EmitTopLevelOne(s, actions)) return; // RETURN ends the batch
        }
    }

    private bool EmitTopLevelOne(Stmt s, List<BatchAction> actions)
    {
        switch (s)
        {
            case NoopStmt:
                return true;
            case BlockStmt b:
                foreach (var c in b.Body)
                    if (!EmitTopLevelOne(c, actions)) return false;
                return true;
            case CreateProcStmt cp:
                actions.Add(BuildCreateProcedure(cp));
                return true;
            case IfStmt ifs:
                if (TryDropGuard(ifs, actions)) return true;
                actions.Add(new SqlAction("BEGIN NOT ATOMIC " + RenderCompound(new List<Stmt> { s }, new StmtCtx(false, null)) + " END"));
                return true;
            case WhileStmt:
                actions.Add(new SqlAction("BEGIN NOT ATOMIC " + RenderCompound(new List<Stmt> { s }, new StmtCtx(false, null)) + " END"));
                return true;
            case SimpleStmt ss:
            {
                var first = ss.First;
                if (first.IsWord("RETURN")) return false;
                if (first.IsWordIn("EXEC", "EXECUTE"))
                {
                    actions.Add(BuildExec(ss.Toks));
                    return true;
                }
                if (first.IsWord("DROP") && ss.Toks.Count > 1 && ss.Toks[1].IsWordIn("PROC", "PROCEDURE"))
                {
                    int i = 2;
                    bool ifExists = false;
                    if (ss.Toks.Count > 3 && ss.Toks[2].IsWord("IF") && ss.Toks[3].IsWord("EXISTS")) { ifExists = true; i = 4; }
                    foreach (var name in SplitNames(ss.Toks, i))
                        actions.Add(new DropProcedureAction(name, ifExists));
                    return true;
                }
                var sql = TranslateSimple(ss.Toks, new StmtCtx(false, null), topLevel: true);
                if (sql != null) actions.Add(new SqlAction(sql));
                return true;
            }
        }
        return true;
    }

    /// <summary>IF OBJECT_ID('dbo.X', 'V'|'P'|…) IS NOT NULL DROP VIEW|PROCEDURE|TABLE [dbo].[X] → DROP … IF EXISTS.</summary>
    private bool TryDropGuard(IfStmt ifs, List<BatchAction> actions)
    {
        var c = ifs.Cond;
        if (ifs.Else != null || c.Count < 5) return false;
        if (!c[0].IsWord("OBJECT_ID") || !c[1].IsSym("(")) return false;
        int close = c.FindIndex(x => x.IsSym(")"));
        if (close < 0 || c.Count != close + 4) return false;
        if (!c[close + 1].IsWord("IS") || !c[close + 2].IsWord("NOT") || !c[close + 3].IsWord("NULL")) return false;
        if (ifs.Then is not SimpleStmt drop || !drop.First.IsWord("DROP") || drop.Toks.Count < 3) return false;
        var kindTok = drop.Toks[1];
        if (kindTok.IsWordIn("PROC", "PROCEDURE"))
        {
            foreach (var name in SplitNames(drop.Toks, 2))
                actions.Add(new DropProcedureAction(name, true));
            return true;
        }
        if (kindTok.IsWordIn("VIEW", "TABLE", "FUNCTION", "TRIGGER", "SEQUENCE"))
        {
            var toks = new List<Tok> { drop.Toks[0], kindTok, Tok.W("IF"), Tok.W("EXISTS") };
            toks.AddRange(drop.Toks.Skip(2));
            var sql = TranslateSimple(toks, new StmtCtx(false, null), topLevel: true);
            if (sql != null) actions.Add(new SqlAction(sql));
            return true;
        }
        return false;
    }

    /// <summary>Object names in a comma list starting at token i ([dbo].[X], Y → X, Y).</summary>
    private static List<string> SplitNames(List<Tok> toks, int i)
    {
        var names = new List<string>();
        string? cur = null;
        for (; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.IsSym(",")) { if (cur != null) names.Add(cur); cur = null; }
            else if (t.IsName) cur = t.Text;
        }
        if (cur != null) names.Add(cur);
        return names;
    }

    private ExecProcedureAction BuildExec(List<Tok> toks)
    {
        int i = 1;
        // EXEC @ret = name …
        if (i + 1 < toks.Count && toks[i].Kind == TokKind.Variable && toks[i + 1].IsSym("=")) i += 2;
        string name = "";
        while (i < toks.Count && toks[i].IsName)
        {
            name = toks[i].Text;
            i++;
            if (i < toks.Count && toks[i].IsSym(".")) i++;
            else break;
        }
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            throw new TSqlNotSupportedException("sp_executesql");
        var args = new List<ExecArg>();
        var cur = new List<Tok>();
        int depth = 0;
        void Flush()
        {
            if (cur.Count == 0) return;
            string? pname = null;
            var expr = cur;
            if (cur.Count > 2 && cur[0].Kind == TokKind.Variable && cur[1].IsSym("="))
            {
                pname = cur[0].Text.TrimStart('@');
                expr = cur.Skip(2).ToList();
            }
            if (expr.Count > 0 && expr[^1].IsWordIn("OUT", "OUTPUT")) expr = expr.Take(expr.Count - 1).ToList();
            var ctx = new StmtCtx(false, null);
            var nodes = TSqlLexer.BuildTree(PrePass(expr, ctx));
            Rewrite(nodes, ctx);
            args.Add(new ExecArg(pname, TSqlLexer.Render(nodes, _escape)));
            cur = new List<Tok>();
        }
        for (; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.IsSym("(")) depth++;
            else if (t.IsSym(")")) depth--;
            if (depth == 0 && t.IsSym(",")) { Flush(); continue; }
            cur.Add(t);
        }
        Flush();
        return new ExecProcedureAction(name, args);
    }

    private CreateProcedureAction BuildCreateProcedure(CreateProcStmt cp)
    {
        var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var ps = new List<ProcParam>();
        foreach (var (p, def) in cp.Params)
        {
            map["@" + p.Name] = p.LocalName;
            if (p.HasDefault)
            {
                var ctx = new StmtCtx(false, null);
                var nodes = TSqlLexer.BuildTree(PrePass(def, ctx));
                Rewrite(nodes, ctx);
                p.DefaultSql = TSqlLexer.Render(nodes, true);
            }
            ps.Add(p);
        }
        var body = RenderCompound(cp.Body, new StmtCtx(true, map));
        if (string.IsNullOrWhiteSpace(body)) body = "DO 0;";
        var sb = new StringBuilder();
        sb.Append("CREATE PROCEDURE `").Append(cp.Name.Replace("`", "``")).Append("`(");
        // OUTPUT parameters are passed in like the others; their values are not returned.
        sb.Append(string.Join(", ", ps.Select(p => "IN " + p.LocalName + " " + p.MariaDbType)));
        sb.Append(")\n").Append(ProcLabel).Append(": BEGIN\n").Append(body).Append("\nEND");
        return new CreateProcedureAction(cp.Name, cp.OrAlter, ps, sb.ToString(), cp.Definition);
    }

    /// <summary>Renders statements for a compound context (procedure body, BEGIN NOT ATOMIC).</summary>
    private string RenderCompound(List<Stmt> stmts, StmtCtx procCtx, string? loopLabel = null)
    {
        var sb = new StringBuilder();
        foreach (var s in stmts)
        {
            switch (s)
            {
                case NoopStmt:
                    break;
                case BlockStmt b:
                    sb.Append(RenderCompound(b.Body, procCtx, loopLabel));
                    break;
                case IfStmt ifs:
                {
                    var cond = TranslateExpressionTokens(ifs.Cond, procCtx);
                    var then = RenderCompound(new List<Stmt> { ifs.Then }, procCtx, loopLabel);
                    sb.Append("IF ").Append(cond).Append(" THEN ").Append(then.Length == 0 ? "DO 0;" : then);
                    if (ifs.Else != null)
                    {
                        var els = RenderCompound(new List<Stmt> { ifs.Else }, procCtx, loopLabel);
                        sb.Append(" ELSE ").Append(els.Length == 0 ? "DO 0;" : els);
                    }
                    sb.Append(" END IF;\n");
                    break;
                }
                case WhileStmt ws:
                {
                    var label = "__loop" + (++_loopCounter).ToString(CultureInfo.InvariantCulture);
                    var cond = TranslateExpressionTokens(ws.Cond, procCtx);
                    var body = RenderCompound(new List<Stmt> { ws.Body }, procCtx, label);
                    sb.Append(label).Append(": WHILE ").Append(cond).Append(" DO ").Append(body.Length == 0 ? "DO 0;" : body)
                      .Append(" END WHILE ").Append(label).Append(";\n");
                    break;
                }
                case CreateProcStmt:
                    throw new TSqlNotSupportedException("CREATE PROCEDURE inside a procedure or block");
                case SimpleStmt ss:
                {
                    var f = ss.First;
                    if (f.IsWord("RETURN"))
                    {
                        if (!procCtx.InProc) throw new TSqlNotSupportedException("RETURN inside IF/WHILE outside a procedure");
                        sb.Append("LEAVE ").Append(ProcLabel).Append(";\n");
                        break;
                    }
                    if (f.IsWord("BREAK") && loopLabel != null) { sb.Append("LEAVE ").Append(loopLabel).Append(";\n"); break; }
                    if (f.IsWord("CONTINUE") && loopLabel != null) { sb.Append("ITERATE ").Append(loopLabel).Append(";\n"); break; }
                    if (f.IsWordIn("EXEC", "EXECUTE"))
                        throw new TSqlNotSupportedException("EXEC inside a procedure body or IF block");
                    if (f.IsWord("DROP") && ss.Toks.Count > 1 && ss.Toks[1].IsWordIn("PROC", "PROCEDURE"))
                        throw new TSqlNotSupportedException("DROP PROCEDURE inside a procedure body or IF block");
                    var ctx = new StmtCtx(procCtx.InProc, procCtx.ParamMap);
                    var sql = TranslateSimple(ss.Toks, ctx, topLevel: false);
                    if (sql != null) sb.Append(sql).Append(";\n");
                    break;
                }
            }
        }
        return sb.ToString().TrimEnd('\n');
    }

    private string TranslateExpressionTokens(List<Tok> toks, StmtCtx procCtx)
    {
        var ctx = new StmtCtx(procCtx.InProc, procCtx.ParamMap);
        var nodes = TSqlLexer.BuildTree(PrePass(toks, ctx));
        Rewrite(nodes, ctx);
        if (ctx.Hoisted.Count > 0) throw new TSqlNotSupportedException("OFFSET/TOP with an expression in a condition");
        return TSqlLexer.Render(nodes, _escape);
    }

    private static readonly HashSet<string> DroppedSetOptions = new(StringComparer.OrdinalIgnoreCase)
    {
        "NOCOUNT", "ANSI_NULLS", "ANSI_PADDING", "ANSI_WARNINGS", "ANSI_NULL_DFLT_ON", "ARITHABORT",
        "CONCAT_NULL_YIELDS_NULL", "QUOTED_IDENTIFIER", "NUMERIC_ROUNDABORT", "XACT_ABORT", "DATEFIRST",
        "DATEFORMAT", "LANGUAGE", "DEADLOCK_PRIORITY", "LOCK_TIMEOUT", "IDENTITY_INSERT", "STATISTICS",
        "FMTONLY", "NOEXEC", "IMPLICIT_TRANSACTIONS", "CURSOR_CLOSE_ON_COMMIT", "ROWCOUNT"
    };

    /// <summary>
    /// Translates one simple statement. Returns null for a statement that has no MariaDB
    /// counterpart and is dropped (SET NOCOUNT ON, PRINT).
    /// </summary>
    private string? TranslateSimple(List<Tok> toks, StmtCtx ctx, bool topLevel)
    {
        var first = toks[0];
        // PRINT sends nothing here, so no informational message reaches the client as it would
        // from SQL Server.
        if (first.IsWord("PRINT") || first.IsWord("GO")) return null;
        if (first.IsWord("SET") && toks.Count > 1)
        {
            // These options are dropped without effect: XACT_ABORT ON no longer rolls back the
            // transaction on an error, SET ROWCOUNT n no longer caps affected rows, and explicit
            // identity values are taken whether IDENTITY_INSERT was set or not.
            if (toks[1].Kind == TokKind.Word && DroppedSetOptions.Contains(toks[1].Text)) return null;
            if (toks[1].IsWord("TRANSACTION"))
            {
                var level = string.Join(" ", toks.Skip(4).Select(t => t.Upper));
                // MariaDB has no SNAPSHOT level; under REPEATABLE READ a conflicting update waits
                // on row locks instead of failing with SQL Server's update-conflict error.
                if (level == "SNAPSHOT") level = "REPEATABLE READ";
                return "SET SESSION TRANSACTION ISOLATION LEVEL " + level;
            }
        }
        // COMMIT/ROLLBACK [TRAN | TRANSACTION | WORK] [name]: MariaDB takes the bare word.
        if (first.IsWordIn("COMMIT", "ROLLBACK")) return first.Upper;
        if (first.IsWord("DECLARE")) return TranslateDeclare(toks, ctx);

        var pre = PrePass(toks, ctx);
        var nodes = TSqlLexer.BuildTree(pre);
        RewriteSelectAssignment(nodes);
        Rewrite(nodes, ctx);
        var sql = TSqlLexer.Render(nodes, _escape);
        if (ctx.Hoisted.Count == 0) return sql;

        var sb = new StringBuilder(ctx.InProc || !topLevel ? "BEGIN " : "BEGIN NOT ATOMIC ");
        foreach (var (name, expr) in ctx.Hoisted)
            sb.Append("DECLARE ").Append(name).Append(" BIGINT DEFAULT (").Append(TSqlLexer.Render(expr, _escape)).Append("); ");
        sb.Append(sql).Append("; END");
        return sb.ToString();
    }

    /// <summary>DECLARE @a INT = 1, @b NVARCHAR(10) → SET @a = 1, @b = NULL (session variables).</summary>
    private string? TranslateDeclare(List<Tok> toks, StmtCtx ctx)
    {
        var nodes = TSqlLexer.BuildTree(PrePass(toks.Skip(1).ToList(), ctx));
        var parts = SplitTopLevel(nodes, ",");
        var assigns = new List<string>();
        foreach (var part in parts)
        {
            if (part.Count == 0 || part[0] is not TN { T.Kind: TokKind.Variable } v)
                throw new TSqlNotSupportedException("DECLARE of a cursor or non-variable");
            int eq = part.FindIndex(n => n is TN { T: var t } && t.IsSym("="));
            if (part.Any(n => n is TN { T: var t } && t.IsWord("TABLE")) && eq < 0)
                throw new TSqlNotSupportedException("table variables");
            string value = "NULL";
            if (eq >= 0)
            {
                var expr = part.Skip(eq + 1).ToList();
                Rewrite(expr, ctx);
                value = TSqlLexer.Render(expr, _escape);
            }
            // The declared type is not kept: the value lands in a session user variable with no
            // length limit (no truncation to NVARCHAR(10)), stays set on the connection after the
            // batch, and inside a procedure is shared by the whole session rather than local.
            assigns.Add(v.T.Text + " = " + value);
        }
        return assigns.Count == 0 ? null : "SET " + string.Join(", ", assigns);
    }

    /// <summary>
    /// Token-level pass: drops the dbo schema, maps sys.procedures to the catalog, renames
    /// procedure parameters to their locals, CREATE OR ALTER VIEW → CREATE OR REPLACE VIEW.
    /// </summary>
    private List<Tok> PrePass(List<Tok> toks, StmtCtx ctx)
    {
        var o = new List<Tok>(toks.Count);
        for (int i = 0; i < toks.Count; i++)
        {
            var t = toks[i];
            if (t.IsName && t.Text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < toks.Count && toks[i + 1].IsSym("."))
            {
                i++;
                continue;
            }
            if (t.IsName && t.Text.Equals("sys", StringComparison.OrdinalIgnoreCase) && i + 2 < toks.Count && toks[i + 1].IsSym(".")
                && toks[i + 2].IsName && toks[i + 2].Text.Equals("procedures", StringComparison.OrdinalIgnoreCase))
            {
                o.Add(Tok.Q(CatalogTable));
                _usesCatalog = true;
                i += 2;
                continue;
            }
            if (t.Kind == TokKind.Variable && ctx.ParamMap != null && ctx.ParamMap.TryGetValue(t.Text, out var local))
            {
                o.Add(Tok.W(local));
                continue;
            }
            if (t.IsWord("ALTER") && o.Count > 0 && o[^1].IsWord("OR") && i + 1 < toks.Count && toks[i + 1].IsWord("VIEW"))
            {
                o.Add(Tok.W("REPLACE"));
                continue;
            }
            // ALTER VIEW of a view that does not exist creates it here, where SQL Server rejects
            // the statement.
            if (t.IsWord("ALTER") && o.Count == 0 && i + 1 < toks.Count && toks[i + 1].IsWord("VIEW"))
            {
                o.Add(Tok.W("CREATE"));
                o.Add(Tok.W("OR"));
                o.Add(Tok.W("REPLACE"));
                continue;
            }
            // WITH SCHEMABINDING is dropped, so the tables under the view can be changed later,
            // which SQL Server refuses while the view is bound.
            if (t.IsWord("WITH") && i + 1 < toks.Count && toks[i + 1].IsWordIn("SCHEMABINDING", "ENCRYPTION", "VIEW_METADATA")
                && o.Count > 0 && o.Any(x => x.IsWord("VIEW")))
            {
                i++;
                while (i + 2 < toks.Count && toks[i + 1].IsSym(",")) i += 2;
                continue;
            }
            o.Add(t);
        }
        return o;
    }

    // ------------------------------------------------------------------ tree rewrites

    private void Rewrite(List<Node> seq, StmtCtx ctx)
    {
        foreach (var n in seq)
            if (n is GN g) Rewrite(g.Items, ctx);
        RewriteApply(seq);
        RewriteFunctions(seq, ctx);
        RemoveTableHints(seq);
        RewriteTop(seq, ctx);
        RewriteOffsetFetch(seq, ctx);
        RewriteConcat(seq);
    }

    private static bool IsTok(Node? n, Func<Tok, bool> pred) => n is TN tn && pred(tn.T);
    private static Tok? TokOf(Node? n) => (n as TN)?.T;
    private static Node? At(List<Node> l, int i) => i >= 0 && i < l.Count ? l[i] : null;

    private static List<List<Node>> SplitTopLevel(List<Node> items, string sep)
    {
        var parts = new List<List<Node>> { new() };
        foreach (var n in items)
        {
            if (IsTok(n, t => t.IsSym(sep))) parts.Add(new List<Node>());
            else parts[^1].Add(n);
        }
        if (parts.Count == 1 && parts[0].Count == 0) parts.Clear();
        return parts;
    }

    private static List<Node> JoinArgs(IEnumerable<List<Node>> args)
    {
        var r = new List<Node>();
        foreach (var a in args)
        {
            if (r.Count > 0) r.Add(new TN(Tok.S(",")));
            r.AddRange(a);
        }
        return r;
    }

    private static string RenderType(List<Node> typeNodes) => TSqlLexer.Render(typeNodes, true);

    /// <summary>SELECT @a = x, @b = y FROM … → SELECT x, y INTO @a, @b FROM …</summary>
    private static void RewriteSelectAssignment(List<Node> seq)
    {
        if (seq.Count < 4 || !IsTok(seq[0], t => t.IsWord("SELECT"))) return;
        if (!IsTok(seq[1], t => t.Kind == TokKind.Variable) || !IsTok(seq[2], t => t.IsSym("="))) return;
        int from = seq.FindIndex(1, n => IsTok(n, t => t.IsWordIn("FROM", "WHERE", "ORDER", "GROUP", "UNION")));
        if (from < 0) from = seq.Count;
        var items = SplitTopLevel(seq.GetRange(1, from - 1), ",");
        var vars = new List<Node>();
        var exprs = new List<List<Node>>();
        foreach (var it in items)
        {
            if (it.Count < 3 || !IsTok(it[0], t => t.Kind == TokKind.Variable) || !IsTok(it[1], t => t.IsSym("=")))
                throw new TSqlNotSupportedException("SELECT mixing variable assignment and columns");
            if (vars.Count > 0) vars.Add(new TN(Tok.S(",")));
            vars.Add(it[0]);
            exprs.Add(it.Skip(2).ToList());
        }
        var repl = JoinArgs(exprs);
        repl.Add(new TN(Tok.W("INTO")));
        repl.AddRange(vars);
        seq.RemoveRange(1, from - 1);
        seq.InsertRange(1, repl);
    }

    // OUTER APPLY (SELECT TOP 1 a AS x, b FROM t WHERE … ORDER BY …) alias
    //   → each alias.x / alias.b reference becomes (SELECT a FROM t WHERE … ORDER BY … LIMIT 1).
    // MariaDB has no LATERAL join; a correlated scalar subquery per referenced column gives the
    // same rows (one or none) and NULL when the apply finds nothing.
    private void RewriteApply(List<Node> seq)
    {
        for (int i = 0; i + 2 < seq.Count; i++)
        {
            if (!IsTok(seq[i], t => t.IsWordIn("OUTER", "CROSS")) || !IsTok(seq[i + 1], t => t.IsWord("APPLY"))) continue;
            if (TokOf(seq[i])!.IsWord("CROSS")) throw new TSqlNotSupportedException("CROSS APPLY");
            if (seq[i + 2] is not GN g) throw new TSqlNotSupportedException("OUTER APPLY of a table function");
            int j = i + 3;
            if (IsTok(At(seq, j), t => t.IsWord("AS"))) j++;
            var aliasTok = TokOf(At(seq, j));
            if (aliasTok == null || !aliasTok.IsName) throw new TSqlNotSupportedException("OUTER APPLY without an alias");
            var alias = aliasTok.Text;
            var items = g.Items;
            if (!IsTok(At(items, 0), t => t.IsWord("SELECT"))) throw new TSqlNotSupportedException("OUTER APPLY of something other than a SELECT");
            int fromIdx = items.FindIndex(n => IsTok(n, t => t.IsWord("FROM")));
            if (fromIdx < 0) fromIdx = items.Count;
            int selStart = 1;
            if (IsTok(At(items, 1), t => t.IsWordIn("DISTINCT", "ALL"))) selStart = 2;
            var cols = new Dictionary<string, List<Node>>(StringComparer.OrdinalIgnoreCase);
            bool star = false;
            foreach (var item in SplitTopLevel(items.GetRange(selStart, fromIdx - selStart), ","))
            {
                if (item.Count == 0) continue;
                if (IsTok(item[^1], t => t.IsSym("*"))) { star = true; continue; }
                string name;
                List<Node> expr;
                if (item.Count >= 2 && IsTok(item[^1], t => t.IsName || t.Kind == TokKind.String)
                    && (IsTok(item[^2], t => t.IsWord("AS")) || item.Count >= 2 && !IsTok(item[^2], t => t.IsSym("."))))
                {
                    bool hasAs = IsTok(item[^2], t => t.IsWord("AS"));
                    name = TokOf(item[^1])!.Text;
                    expr = item.Take(item.Count - (hasAs ? 2 : 1)).ToList();
                    if (expr.Count == 0) { expr = item; }
                }
                else if (item.Count >= 3 && IsTok(item[1], t => t.IsSym("=")) && IsTok(item[0], t => t.IsName))
                {
                    name = TokOf(item[0])!.Text;
                    expr = item.Skip(2).ToList();
                }
                else
                {
                    var last = TokOf(item[^1]);
                    if (last == null || !last.IsName) throw new TSqlNotSupportedException("an OUTER APPLY column without a name");
                    name = last.Text;
                    expr = item;
                }
                cols[name] = expr;
            }
            var tail = items.Skip(fromIdx).ToList();
            seq.RemoveRange(i, j + 1 - i);

            // Without TOP 1 inside the apply, a subquery that finds several rows makes MariaDB
            // fail with a 'Subquery returns more than 1 row' error, where SQL Server's OUTER APPLY
            // would repeat the outer row for each.
            List<Node> Subquery(string col)
            {
                List<Node> expr;
                if (cols.TryGetValue(col, out var e)) expr = e;
                else if (star) expr = new List<Node> { new TN(Tok.Q(col)) };
                else throw new TSqlNotSupportedException($"column {alias}.{col} is not returned by the OUTER APPLY");
                var sub = new List<Node> { new TN(Tok.W("SELECT")) };
                sub.AddRange(expr.Select(x => x.Clone()));
                sub.AddRange(tail.Select(x => x.Clone()));
                return sub;
            }

            ReplaceAliasRefs(seq, alias, Subquery, topLevel: true);
            i--;
        }
    }

    private static void ReplaceAliasRefs(List<Node> l, string alias, Func<string, List<Node>> sub, bool topLevel)
    {
        for (int p = 0; p < l.Count; p++)
        {
            if (l[p] is GN g) { ReplaceAliasRefs(g.Items, alias, sub, false); continue; }
            if (p + 2 >= l.Count) continue;
            var a = TokOf(l[p]);
            if (a == null || !a.IsName || !a.Text.Equals(alias, StringComparison.OrdinalIgnoreCase)) continue;
            if (!IsTok(l[p + 1], t => t.IsSym("."))) continue;
            var c = TokOf(l[p + 2]);
            if (c == null || !c.IsName) continue;
            if (p > 0 && IsTok(l[p - 1], t => t.IsSym("."))) continue;
            var repl = new GN(sub(c.Text));
            bool bare = topLevel
                && (p == 0 || IsTok(l[p - 1], t => t.IsSym(",") || t.IsWordIn("SELECT", "DISTINCT")))
                && (p + 3 >= l.Count || IsTok(l[p + 3], t => t.IsSym(",") || t.IsWord("FROM")));
            l.RemoveRange(p, 3);
            l.Insert(p, repl);
            if (bare)
            {
                l.Insert(p + 1, new TN(Tok.W("AS")));
                l.Insert(p + 2, new TN(Tok.Q(c.Text)));
            }
        }
    }

    private static readonly Dictionary<string, string> DateParts = new(StringComparer.OrdinalIgnoreCase)
    {
        ["year"] = "YEAR", ["yy"] = "YEAR", ["yyyy"] = "YEAR",
        ["quarter"] = "QUARTER", ["qq"] = "QUARTER", ["q"] = "QUARTER",
        ["month"] = "MONTH", ["mm"] = "MONTH", ["m"] = "MONTH",
        ["dayofyear"] = "DAY", ["dy"] = "DAY", ["y"] = "DAY",
        ["day"] = "DAY", ["dd"] = "DAY", ["d"] = "DAY",
        ["week"] = "WEEK", ["wk"] = "WEEK", ["ww"] = "WEEK",
        ["weekday"] = "DAY", ["dw"] = "DAY", ["w"] = "DAY",
        ["hour"] = "HOUR", ["hh"] = "HOUR",
        ["minute"] = "MINUTE", ["mi"] = "MINUTE", ["n"] = "MINUTE",
        ["second"] = "SECOND", ["ss"] = "SECOND", ["s"] = "SECOND",
        ["millisecond"] = "MILLISECOND", ["ms"] = "MILLISECOND",
        ["microsecond"] = "MICROSECOND", ["mcs"] = "MICROSECOND",
    };

    private static readonly Dictionary<int, string> DateStyles = new()
    {
        [1] = "%m/%d/%y", [101] = "%m/%d/%Y", [2] = "%y.%m.%d", [102] = "%Y.%m.%d",
        [3] = "%d/%m/%y", [103] = "%d/%m/%Y", [4] = "%d.%m.%y", [104] = "%d.%m.%Y",
        [5] = "%d-%m-%y", [105] = "%d-%m-%Y", [6] = "%d %b %y", [106] = "%d %b %Y",
        [7] = "%b %d, %y", [107] = "%b %d, %Y", [8] = "%H:%i:%s", [108] = "%H:%i:%s",
        [10] = "%m-%d-%y", [110] = "%m-%d-%Y", [11] = "%y/%m/%d", [111] = "%Y/%m/%d",
        [12] = "%y%m%d", [112] = "%Y%m%d", [113] = "%d %b %Y %H:%i:%s", [114] = "%H:%i:%s",
        [20] = "%Y-%m-%d %H:%i:%s", [120] = "%Y-%m-%d %H:%i:%s", [21] = "%Y-%m-%d %H:%i:%s.%f",
        [121] = "%Y-%m-%d %H:%i:%s.%f", [23] = "%Y-%m-%d", [126] = "%Y-%m-%dT%H:%i:%s.%f",
        [127] = "%Y-%m-%dT%H:%i:%s.%f",
    };

    private static int FormatLength(string fmt)
    {
        int len = 0;
        for (int i = 0; i < fmt.Length; i++)
        {
            if (fmt[i] == '%' && i + 1 < fmt.Length)
            {
                char c = fmt[++i];
                len += c switch { 'Y' => 4, 'f' => 6, 'b' => 3, _ => 2 };
            }
            else len++;
        }
        return len;
    }

    private void RewriteFunctions(List<Node> seq, StmtCtx ctx)
    {
        for (int i = 0; i < seq.Count; i++)
        {
            var t = TokOf(seq[i]);
            if (t == null) continue;

            if (t.Kind == TokKind.Variable)
            {
                // ROW_COUNT() is -1 after a SELECT in MariaDB, while SQL Server's @@ROWCOUNT gives
                // the number of rows returned.
                string? fn = t.Upper switch
                {
                    "@@IDENTITY" => "LAST_INSERT_ID",
                    "@@ROWCOUNT" => "ROW_COUNT",
                    "@@VERSION" => "VERSION",
                    "@@SPID" => "CONNECTION_ID",
                    _ => null
                };
                if (fn != null)
                {
                    seq[i] = new TN(Tok.W(fn));
                    seq.Insert(i + 1, new GN());
                }
                continue;
            }
            if (t.Kind != TokKind.Word || At(seq, i + 1) is not GN g) continue;
            if (i > 0 && IsTok(seq[i - 1], x => x.IsSym("."))) continue; // qualified name, not a built-in
            var args = SplitTopLevel(g.Items, ",");
            switch (t.Upper)
            {
                case "ISNULL":
                    if (args.Count == 2) seq[i] = new TN(Tok.W("IFNULL"));
                    break;
                case "GETDATE":
                    if (args.Count == 0) { seq[i] = new TN(Tok.W("NOW")); g.Items.Add(new TN(Tok.N("3"))); }
                    break;
                case "SYSDATETIME":
                case "SYSDATETIMEOFFSET":
                    // NOW(6) carries no time-zone offset, so SYSDATETIMEOFFSET loses the offset
                    // part of its datetimeoffset result.
                    if (args.Count == 0) { seq[i] = new TN(Tok.W("NOW")); g.Items.Add(new TN(Tok.N("6"))); }
                    break;
                case "GETUTCDATE":
                    if (args.Count == 0) { seq[i] = new TN(Tok.W("UTC_TIMESTAMP")); g.Items.Add(new TN(Tok.N("3"))); }
                    break;
                case "SYSUTCDATETIME":
                    if (args.Count == 0) { seq[i] = new TN(Tok.W("UTC_TIMESTAMP")); g.Items.Add(new TN(Tok.N("6"))); }
                    break;
                case "NEWID":
                    if (args.Count == 0) seq[i] = new TN(Tok.W("UUID"));
                    break;
                // After a multi-row INSERT, LAST_INSERT_ID() gives the first generated id, whereas
                // SCOPE_IDENTITY() and @@IDENTITY in SQL Server give the last.
                case "SCOPE_IDENTITY":
                    if (args.Count == 0) seq[i] = new TN(Tok.W("LAST_INSERT_ID"));
                    break;
                case "LEN":
                    if (args.Count == 1)
                    {
                        seq[i] = new TN(Tok.W("CHAR_LENGTH"));
                        var inner = new List<Node>(g.Items);
                        g.Items.Clear();
                        g.Items.Add(new TN(Tok.W("RTRIM")));
                        g.Items.Add(new GN(inner));
                    }
                    break;
                // LENGTH counts utf8mb4 bytes, so an nvarchar 'ab' gives 2 here and 4 in SQL
                // Server, which stores nvarchar as UTF-16.
                case "DATALENGTH":
                    if (args.Count == 1) seq[i] = new TN(Tok.W("LENGTH"));
                    break;
                case "CHARINDEX":
                    if (args.Count is 2 or 3) seq[i] = new TN(Tok.W("LOCATE"));
                    break;
                case "IIF":
                    if (args.Count == 3) seq[i] = new TN(Tok.W("IF"));
                    break;
                case "DATEADD":
                    if (args.Count == 3 && DatePart(args[0]) is string unit)
                    {
                        seq[i] = new TN(Tok.W("DATE_ADD"));
                        var items = new List<Node>(args[2]) { new TN(Tok.S(",")), new TN(Tok.W("INTERVAL")) };
                        if (unit == "MILLISECOND")
                        {
                            items.Add(new GN(new GN(args[1]), new TN(Tok.S("*")), new TN(Tok.N("1000"))));
                            items.Add(new TN(Tok.W("MICROSECOND")));
                        }
                        else
                        {
                            items.Add(new GN(args[1]));
                            items.Add(new TN(Tok.W(unit)));
                        }
                        g.Items.Clear();
                        g.Items.AddRange(items);
                    }
                    break;
                case "DATEDIFF":
                    if (args.Count == 3 && DatePart(args[0]) is string dunit)
                    {
                        if (dunit == "DAY")
                        {
                            seq[i] = new TN(Tok.W("DATEDIFF"));
                            g.Items.Clear();
                            g.Items.AddRange(JoinArgs(new[] { args[2], args[1] }));
                        }
                        else
                        {
                            // TIMESTAMPDIFF counts whole units elapsed, SQL Server's DATEDIFF the
                            // unit boundaries crossed: from the last day of one month to the first
                            // of the next, a month difference is 1 there and 0 here. A millisecond
                            // difference comes back in microseconds, 1000 times SQL Server's
                            // number.
                            seq[i] = new TN(Tok.W("TIMESTAMPDIFF"));
                            g.Items.Clear();
                            g.Items.AddRange(JoinArgs(new[] { new List<Node> { new TN(Tok.W(dunit == "MILLISECOND" ? "MICROSECOND" : dunit)) }, args[1], args[2] }));
                        }
                    }
                    break;
                case "DATEPART":
                    if (args.Count == 2 && DatePart(args[0]) is string punit)
                    {
                        var pu = TokOf(args[0][0])!.Text.ToLowerInvariant();
                        // DAYOFWEEK numbers Sunday as 1, which matches SQL Server only under its
                        // default DATEFIRST 7; SET DATEFIRST is dropped, so a changed first day is
                        // never applied.
                        if (pu is "weekday" or "dw" or "w")
                        {
                            seq[i] = new TN(Tok.W("DAYOFWEEK"));
                            g.Items.Clear();
                            g.Items.AddRange(args[1]);
                        }
                        else if (pu is "dayofyear" or "dy" or "y")
                        {
                            seq[i] = new TN(Tok.W("DAYOFYEAR"));
                            g.Items.Clear();
                            g.Items.AddRange(args[1]);
                        }
                        else
                        {
                            seq[i] = new TN(Tok.W("EXTRACT"));
                            g.Items.Clear();
                            // EXTRACT(MICROSECOND …) runs from 0 to 999999, so
                            // DATEPART(millisecond, …) comes back 1000 times larger than SQL
                            // Server's 0 to 999.
                            g.Items.Add(new TN(Tok.W(punit == "MILLISECOND" ? "MICROSECOND" : punit)));
                            g.Items.Add(new TN(Tok.W("FROM")));
                            g.Items.AddRange(args[1]);
                        }
                    }
                    break;
                case "CAST":
                case "TRY_CAST":
                {
                    int asIdx = g.Items.FindLastIndex(n => IsTok(n, x => x.IsWord("AS")));
                    if (asIdx <= 0) break;
                    var typeNodes = g.Items.Skip(asIdx + 1).ToList();
                    var mapped = SqlServerTypes.ToCastType(RenderType(typeNodes));
                    // TRY_CAST loses its NULL-on-failure rule: a value that does not convert gets
                    // whatever MariaDB's CAST yields instead of always NULL.
                    if (t.Upper == "TRY_CAST") seq[i] = new TN(Tok.W("CAST"));
                    if (mapped == null) break;
                    g.Items.RemoveRange(asIdx + 1, g.Items.Count - asIdx - 1);
                    g.Items.AddRange(TSqlLexer.Nodes(mapped));
                    break;
                }
                case "CONVERT":
                case "TRY_CONVERT":
                {
                    if (args.Count is < 2 or > 3) break;
                    var typeNodes = args[0];
                    if (typeNodes.Count == 0 || !IsTok(typeNodes[0], x => x.Kind == TokKind.Word && SqlServerTypes.IsTypeName(x.Text))) break;
                    var typeText = RenderType(typeNodes);
                    SqlServerTypes.TryParse(typeText, out var baseName, out var targs);
                    int? style = args.Count == 3 && args[2].Count == 1 && TokOf(args[2][0]) is { Kind: TokKind.Number } st
                        && int.TryParse(st.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var sv) ? sv : null;
                    if (style != null && DateStyles.TryGetValue(style.Value, out var fmt) && SqlServerTypes.IsCharacterType(baseName))
                    {
                        // CONVERT(nvarchar(10), d, 103) → DATE_FORMAT(d, '%d/%m/%Y') (cut to the length)
                        var df = new List<Node> { new TN(Tok.W("DATE_FORMAT")), new GN(JoinArgs(new[] { args[1], new List<Node> { new TN(Tok.Str(fmt)) } })) };
                        // %f writes six fractional digits, where SQL Server's style 121 on a
                        // datetime writes three; varchar(23) is shorter than FormatLength's 26 for
                        // style 121, so LEFT cuts the text to three digits, while an unsized
                        // target keeps six.
                        int? len = targs.Length == 1 && int.TryParse(targs[0], out var l) ? l : null;
                        if (len != null && len < FormatLength(fmt))
                        {
                            seq[i] = new TN(Tok.W("LEFT"));
                            g.Items.Clear();
                            g.Items.AddRange(df);
                            g.Items.Add(new TN(Tok.S(",")));
                            g.Items.Add(new TN(Tok.N(len.Value.ToString(CultureInfo.InvariantCulture))));
                        }
                        else
                        {
                            seq[i] = df[0];
                            seq[i + 1] = df[1];
                        }
                        break;
                    }
                    if (style != null && DateStyles.TryGetValue(style.Value, out var pfmt) && SqlServerTypes.IsDateType(baseName))
                    {
                        seq[i] = new TN(Tok.W("STR_TO_DATE"));
                        g.Items.Clear();
                        g.Items.AddRange(JoinArgs(new[] { args[1], new List<Node> { new TN(Tok.Str(pfmt)) } }));
                        break;
                    }
                    var cast = SqlServerTypes.ToCastType(typeText);
                    if (cast == null) break;
                    // TRY_CONVERT also becomes a plain CAST here, with the same loss of its
                    // NULL-on-failure result.
                    seq[i] = new TN(Tok.W("CAST"));
                    g.Items.Clear();
                    g.Items.AddRange(args[1]);
                    g.Items.Add(new TN(Tok.W("AS")));
                    g.Items.AddRange(TSqlLexer.Nodes(cast));
                    break;
                }
                // SQL Server gives the object's integer id; here a table or view gives 1 and a
                // procedure its catalog object_id, so only NULL versus non-NULL carries over.
                case "OBJECT_ID":
                {
                    if (args.Count is < 1 or > 2) break;
                    Node nameExpr;
                    if (args[0].Count == 1 && TokOf(args[0][0]) is { Kind: TokKind.String } ns)
                        nameExpr = new TN(Tok.Str(ObjectName(ns.Text)));
                    else
                        nameExpr = new GN(args[0]);
                    string? type = args.Count == 2 && args[1].Count == 1 && TokOf(args[1][0]) is { Kind: TokKind.String } ts
                        ? ts.Text.Trim().ToUpperInvariant() : null;
                    List<Node> q;
                    switch (type)
                    {
                        case "P":
                        case "PC":
                            _usesCatalog = true;
                            q = TSqlLexer.Nodes($"SELECT object_id FROM `{CatalogTable}` WHERE name =");
                            q.Add(nameExpr);
                            break;
                        case "V":
                            q = TSqlLexer.Nodes("SELECT 1 FROM information_schema.VIEWS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME =");
                            q.Add(nameExpr);
                            break;
                        case "U":
                            q = TSqlLexer.Nodes("SELECT 1 FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_TYPE = 'BASE TABLE' AND TABLE_NAME =");
                            q.Add(nameExpr);
                            break;
                        default:
                            _usesCatalog = true;
                            q = TSqlLexer.Nodes("SELECT 1 FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME =");
                            q.Add(nameExpr);
                            q.AddRange(TSqlLexer.Nodes($"UNION ALL SELECT object_id FROM `{CatalogTable}` WHERE name ="));
                            q.Add(nameExpr.Clone());
                            q.AddRange(TSqlLexer.Nodes("LIMIT 1"));
                            break;
                    }
                    seq[i] = new GN(q);
                    seq.RemoveAt(i + 1);
                    break;
                }
            }
        }
    }

    private static string? DatePart(List<Node> arg)
    {
        if (arg.Count != 1) return null;
        var t = TokOf(arg[0]);
        if (t == null || !(t.Kind is TokKind.Word or TokKind.String)) return null;
        return DateParts.TryGetValue(t.Text, out var u) ? u : null;
    }

    private static readonly HashSet<string> HintWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "NOLOCK", "READUNCOMMITTED", "UPDLOCK", "ROWLOCK", "TABLOCK", "TABLOCKX", "HOLDLOCK", "PAGLOCK",
        "READPAST", "XLOCK", "SERIALIZABLE", "REPEATABLEREAD", "READCOMMITTED", "READCOMMITTEDLOCK",
        "NOWAIT", "NOEXPAND", "FORCESEEK", "FORCESCAN", "INDEX", "KEEPIDENTITY", "KEEPDEFAULTS", "IGNORE_CONSTRAINTS",
        "IGNORE_TRIGGERS", "SNAPSHOT"
    };

    private static bool IsHintList(List<Node> items)
    {
        if (items.Count == 0) return false;
        bool any = false;
        for (int k = 0; k < items.Count; k++)
        {
            var n = items[k];
            if (n is TN tn)
            {
                if (tn.T.IsSym(",") || tn.T.IsSym("=")) continue;
                if (tn.T.Kind == TokKind.Word && HintWords.Contains(tn.T.Text)) { any = true; continue; }
                if (k > 0 && IsTok(items[k - 1], x => x.IsSym("="))) continue; // INDEX = name
                return false;
            }
            if (n is GN && k > 0 && IsTok(items[k - 1], x => x.IsWord("INDEX"))) continue;
            return false;
        }
        return any;
    }

    /// <summary>Table hints WITH (TABLOCKX), WITH (UPDLOCK, ROWLOCK), (NOLOCK) are dropped.</summary>
    private static void RemoveTableHints(List<Node> seq)
    {
        // Dropping hints means UPDLOCK, TABLOCKX and the like take no extra locks and NOLOCK reads
        // no uncommitted rows; MariaDB's own isolation rules decide instead.
        for (int i = 0; i < seq.Count; i++)
        {
            if (IsTok(seq[i], t => t.IsWord("WITH")) && At(seq, i + 1) is GN g && IsHintList(g.Items))
            {
                seq.RemoveRange(i, 2);
                i--;
                continue;
            }
            if (seq[i] is GN g2 && i > 0 && IsTok(seq[i - 1], t => t.IsName && !t.IsWordIn("IN", "VALUES", "AS", "EXISTS", "OVER", "FROM", "JOIN"))
                && g2.Items.Count == 1 && IsTok(g2.Items[0], t => t.IsWordIn("NOLOCK", "READUNCOMMITTED", "UPDLOCK", "ROWLOCK", "HOLDLOCK", "TABLOCK", "TABLOCKX")))
            {
                seq.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>A LIMIT/OFFSET operand: a number, a parameter or a procedure local; else a hoisted local.</summary>
    private Node LimitOperand(List<Node> expr, StmtCtx ctx)
    {
        while (expr.Count == 1 && expr[0] is GN inner) expr = inner.Items;
        if (expr.Count == 1 && TokOf(expr[0]) is { } t && (t.Kind is TokKind.Number or TokKind.Variable || (t.Kind == TokKind.Word && ctx.InProc)))
            return new TN(t);
        var name = "__lim" + (++_hoistCounter).ToString(CultureInfo.InvariantCulture);
        ctx.Hoisted.Add((name, expr));
        return new TN(Tok.W(name));
    }

    /// <summary>SELECT [DISTINCT] TOP n … → SELECT [DISTINCT] … LIMIT n.</summary>
    private void RewriteTop(List<Node> seq, StmtCtx ctx)
    {
        for (int i = 0; i < seq.Count; i++)
        {
            if (!IsTok(seq[i], t => t.IsWordIn("SELECT", "UPDATE", "DELETE"))) continue;
            int j = i + 1;
            if (IsTok(At(seq, j), t => t.IsWordIn("DISTINCT", "ALL"))) j++;
            if (!IsTok(At(seq, j), t => t.IsWord("TOP")) || At(seq, j + 1) == null) continue;
            var valueNode = seq[j + 1];
            if (IsTok(At(seq, j + 2), t => t.IsWord("PERCENT"))) throw new TSqlNotSupportedException("TOP … PERCENT");
            if (IsTok(At(seq, j + 2), t => t.IsWord("WITH")) && IsTok(At(seq, j + 3), t => t.IsWord("TIES")))
                throw new TSqlNotSupportedException("TOP … WITH TIES");
            seq.RemoveRange(j, 2);
            var limit = LimitOperand(valueNode is GN vg ? vg.Items : new List<Node> { valueNode }, ctx);
            bool isSelect = TokOf(seq[i])!.IsWord("SELECT");
            int end = seq.Count;
            bool unionBefore = false;
            if (isSelect)
            {
                for (int k = 0; k < i; k++)
                    if (IsTok(seq[k], t => t.IsWordIn("UNION", "EXCEPT", "INTERSECT"))) unionBefore = true;
                for (int k = i + 1; k < seq.Count; k++)
                    if (IsTok(seq[k], t => t.IsWordIn("UNION", "EXCEPT", "INTERSECT"))) { end = k; break; }
            }
            var lim = new List<Node> { new TN(Tok.W("LIMIT")), limit };
            if (isSelect && (end < seq.Count || unionBefore))
            {
                var part = seq.GetRange(i, end - i);
                part.AddRange(lim);
                seq.RemoveRange(i, end - i);
                seq.Insert(i, new GN(part));
            }
            else
            {
                seq.InsertRange(end, lim);
            }
        }
    }

    /// <summary>OFFSET x ROWS FETCH NEXT y ROWS ONLY → LIMIT y OFFSET x.</summary>
    private void RewriteOffsetFetch(List<Node> seq, StmtCtx ctx)
    {
        for (int i = 0; i < seq.Count; i++)
        {
            if (!IsTok(seq[i], t => t.IsWord("OFFSET"))) continue;
            int rows = -1;
            for (int k = i + 1; k < seq.Count; k++)
            {
                if (IsTok(seq[k], t => t.IsWordIn("ROW", "ROWS"))) { rows = k; break; }
                if (IsTok(seq[k], t => t.IsWordIn("FETCH", "LIMIT", "FOR", "UNION"))) break;
            }
            if (rows < 0) continue; // MariaDB's own LIMIT … OFFSET n
            var offExpr = seq.GetRange(i + 1, rows - i - 1);
            int end = rows + 1;
            List<Node>? fetchExpr = null;
            if (IsTok(At(seq, end), t => t.IsWord("FETCH")) && IsTok(At(seq, end + 1), t => t.IsWordIn("NEXT", "FIRST")))
            {
                int r2 = -1;
                for (int k = end + 2; k < seq.Count; k++)
                    if (IsTok(seq[k], t => t.IsWordIn("ROW", "ROWS"))) { r2 = k; break; }
                if (r2 < 0 || !IsTok(At(seq, r2 + 1), t => t.IsWord("ONLY"))) throw new TSqlNotSupportedException("malformed FETCH");
                fetchExpr = seq.GetRange(end + 2, r2 - end - 2);
                end = r2 + 2;
            }
            var off = LimitOperand(offExpr, ctx);
            var repl = new List<Node> { new TN(Tok.W("LIMIT")) };
            repl.Add(fetchExpr != null ? LimitOperand(fetchExpr, ctx) : new TN(Tok.N("18446744073709551615")));
            repl.Add(new TN(Tok.W("OFFSET")));
            repl.Add(off);
            seq.RemoveRange(i, end - i);
            seq.InsertRange(i, repl);
            i += repl.Count - 1;
        }
    }

    private static readonly HashSet<string> NotOperandWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "LIKE", "IN", "IS", "THEN", "ELSE", "WHEN", "AS", "ON",
        "BY", "ORDER", "GROUP", "HAVING", "UNION", "ALL", "JOIN", "SET", "VALUES", "INTO", "BETWEEN",
        "ESCAPE", "RETURN", "EXISTS", "DISTINCT", "TOP", "LIMIT", "OFFSET", "INTERVAL", "NULL", "CASE", "END"
    };

    private static readonly HashSet<string> StringFunctions = new(StringComparer.OrdinalIgnoreCase)
    {
        "CONCAT", "CONCAT_WS", "CHAR", "LTRIM", "RTRIM", "TRIM", "UPPER", "LOWER", "LEFT", "RIGHT", "SUBSTRING",
        "REPLACE", "DATE_FORMAT", "FORMAT", "LPAD", "RPAD", "REPEAT", "REVERSE", "SPACE", "NCHAR", "QUOTENAME",
        "STUFF", "REPLICATE", "UUID", "STR"
    };

    /// <summary>End (exclusive) of the operand starting at i, or -1.</summary>
    private static int ParseOperand(List<Node> seq, int i)
    {
        var n = seq[i];
        if (n is GN) return i + 1;
        var t = ((TN)n).T;
        switch (t.Kind)
        {
            case TokKind.String:
            case TokKind.Number:
            case TokKind.Variable:
            case TokKind.Verbatim:
                return i + 1;
            case TokKind.Word when t.IsWord("CASE"):
            {
                int depth = 0;
                for (int k = i; k < seq.Count; k++)
                {
                    if (IsTok(seq[k], x => x.IsWord("CASE"))) depth++;
                    else if (IsTok(seq[k], x => x.IsWord("END")) && --depth == 0) return k + 1;
                }
                return -1;
            }
            case TokKind.Word:
            case TokKind.Quoted:
            {
                bool isFunc = At(seq, i + 1) is GN;
                if (t.Kind == TokKind.Word && NotOperandWords.Contains(t.Text) && !isFunc) return -1;
                int j = i + 1;
                while (j + 1 < seq.Count && IsTok(seq[j], x => x.IsSym(".")) && IsTok(seq[j + 1], x => x.IsName || x.IsSym("*"))) j += 2;
                if (At(seq, j) is GN) j++;
                return j;
            }
        }
        return -1;
    }

    private static bool IsStringOperand(List<Node> seq, int start, int end)
    {
        if (end - start == 1)
        {
            if (seq[start] is TN { T.Kind: TokKind.String }) return true;
            if (seq[start] is GN g)
            {
                int e = g.Items.Count > 0 ? ParseOperand(g.Items, 0) : -1;
                return e == g.Items.Count && IsStringOperand(g.Items, 0, e);
            }
            return false;
        }
        if (end - start == 2 && seq[start] is TN { T.Kind: TokKind.Word } f && seq[start + 1] is GN args)
        {
            if (StringFunctions.Contains(f.T.Text)) return true;
            if (f.T.IsWord("CAST"))
            {
                int asIdx = args.Items.FindLastIndex(x => IsTok(x, y => y.IsWord("AS")));
                return asIdx >= 0 && IsTok(At(args.Items, asIdx + 1), y => y.IsWord("CHAR"));
            }
            if (f.T.IsWordIn("IFNULL", "COALESCE"))
                return SplitTopLevel(args.Items, ",").Any(a => a.Count > 0 && ParseOperand(a, 0) == a.Count && IsStringOperand(a, 0, a.Count));
        }
        return false;
    }

    /// <summary>'%' + @p + '%' (string concatenation with +) → CONCAT('%', @p, '%').</summary>
    private static void RewriteConcat(List<Node> seq)
    {
        int i = 0;
        while (i < seq.Count)
        {
            if (i > 0 && IsTok(seq[i - 1], t => t.IsSym(".") || t.IsSym("*") || t.IsSym("/") || t.IsSym("%") || t.IsSym("-")))
            {
                i++;
                continue;
            }
            int e = ParseOperand(seq, i);
            if (e < 0) { i++; continue; }
            var spans = new List<(int S, int E)> { (i, e) };
            int k = e;
            while (k < seq.Count && IsTok(seq[k], t => t.IsSym("+")))
            {
                if (k + 1 >= seq.Count) break;
                int e2 = ParseOperand(seq, k + 1);
                if (e2 < 0) break;
                spans.Add((k + 1, e2));
                k = e2;
            }
            bool followedByHigher = k < seq.Count && IsTok(seq[k], t => t.IsSym("*") || t.IsSym("/") || t.IsSym("%"));
            if (spans.Count >= 2 && !followedByHigher && spans.Any(s => IsStringOperand(seq, s.S, s.E)))
            {
                var args = spans.Select(s => seq.GetRange(s.S, s.E - s.S)).ToList();
                var call = new List<Node> { new TN(Tok.W("CONCAT")), new GN(JoinArgs(args)) };
                seq.RemoveRange(i, k - i);
                seq.InsertRange(i, call);
                i += 2;
                continue;
            }
            i = e;
        }
    }
}
