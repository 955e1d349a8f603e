// Stand-in for SQL Server's client/EF provider running on MariaDB: the tokens and token tree the
// T-SQL → MariaDB translator (TSqlTranslator) works on, and the renderer back to SQL text.
using System.Text;

namespace SqlServerStandIn;

public enum TokKind { Word, Quoted, String, Number, Variable, Symbol, Verbatim }

/// <summary>One lexical token of T-SQL (or of MariaDB SQL mixed into it).</summary>
public sealed class Tok
{
    public TokKind Kind { get; }
    /// <summary>Word/Number/Variable/Symbol/Verbatim: the text; Quoted: the identifier; String: the value.</summary>
    public string Text { get; }
    /// <summary>Source text of a string literal (as written, without an N prefix).</summary>
    public string? Raw { get; }
    public int Start { get; }
    public int End { get; }
    private string? _upper;

    /// <summary>Quoted: the opening quote as written ('[', '"' or '`'); String: 'N' for an N'…' literal.</summary>
    public char Mark { get; }

    public Tok(TokKind kind, string text, int start = -1, int end = -1, string? raw = null, char mark = '\0')
    {
        Kind = kind;
        Text = text;
        Start = start;
        End = end;
        Raw = raw;
        Mark = mark;
    }

    public string Upper => _upper ??= Text.ToUpperInvariant();
    public bool IsWord(string w) => Kind == TokKind.Word && string.Equals(Text, w, StringComparison.OrdinalIgnoreCase);
    public bool IsWordIn(params string[] ws) => Kind == TokKind.Word && ws.Contains(Upper);
    public bool IsSym(string s) => Kind == TokKind.Symbol && Text == s;
    public bool IsName => Kind is TokKind.Word or TokKind.Quoted;

    public static Tok W(string text) => new(TokKind.Word, text);
    public static Tok S(string sym) => new(TokKind.Symbol, sym);
    public static Tok Str(string value) => new(TokKind.String, value);
    public static Tok Q(string name) => new(TokKind.Quoted, name);
    public static Tok N(string number) => new(TokKind.Number, number);

    public override string ToString() => Kind + ":" + Text;
}

/// <summary>A token, or a parenthesised group of nodes.</summary>
public abstract class Node
{
    public abstract Node Clone();
}

public sealed class TN : Node
{
    public Tok T { get; }
    public TN(Tok t) => T = t;
    public override Node Clone() => new TN(T);
    public override string ToString() => T.ToString();
}

public sealed class GN : Node
{
    public List<Node> Items { get; }
    public GN(List<Node> items) => Items = items;
    public GN(params Node[] items) => Items = items.ToList();
    public override Node Clone() => new GN(Items.Select(i => i.Clone()).ToList());
    public override string ToString() => "(" + string.Join(" ", Items) + ")";
}

public static class TSqlLexer
{
    private static bool IsIdentStart(char c) => char.IsLetter(c) || c == '_' || c == '#';
    private static bool IsIdentChar(char c) => char.IsLetterOrDigit(c) || c is '_' or '#' or '$' or '@';

    /// <summary>Splits T-SQL into tokens, dropping whitespace and comments.</summary>
    public static List<Tok> Tokenize(string s)
    {
        var list = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-')
            {
                while (i < n && s[i] != '\n') i++;
                continue;
            }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int depth = 0;
                while (i < n)
                {
                    if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; continue; }
                    if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; continue; }
                    i++;
                }
                continue;
            }
            int start = i;
            if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'')
            {
                i++;
                var v = ReadQuoted(s, ref i, '\'', '\'');
                list.Add(new Tok(TokKind.String, v, start, i, s[(start + 1)..i], 'N'));
                continue;
            }
            // x'…' and b'…' are MariaDB hex and bit literals kept verbatim; T-SQL has no such
            // form, so this only serves MariaDB SQL mixed into the text.
            if ((c is 'x' or 'X' or 'b' or 'B') && i + 1 < n && s[i + 1] == '\''
                && (list.Count == 0 || !(list[^1].End == start && list[^1].IsName)))
            {
                i++;
                ReadQuoted(s, ref i, '\'', '\'');
                list.Add(new Tok(TokKind.Verbatim, s[start..i], start, i));
                continue;
            }
            if (c == '\'')
            {
                var v = ReadQuoted(s, ref i, '\'', '\'');
                list.Add(new Tok(TokKind.String, v, start, i, s[start..i]));
                continue;
            }
            if (c == '[')
            {
                var v = ReadQuoted(s, ref i, '[', ']');
                list.Add(new Tok(TokKind.Quoted, v, start, i, mark: '['));
                continue;
            }
            if (c == '"')
            {
                var v = ReadQuoted(s, ref i, '"', '"');
                list.Add(new Tok(TokKind.Quoted, v, start, i, mark: '"'));
                continue;
            }
            if (c == '`')
            {
                var v = ReadQuoted(s, ref i, '`', '`');
                list.Add(new Tok(TokKind.Quoted, v, start, i, mark: '`'));
                continue;
            }
            if (c == '@')
            {
                i++;
                if (i < n && s[i] == '@') i++;
                while (i < n && IsIdentChar(s[i])) i++;
                list.Add(new Tok(TokKind.Variable, s[start..i], start, i));
                continue;
            }
            bool prevIsOperand = list.Count > 0 && (list[^1].IsName || list[^1].IsSym(")") || list[^1].Kind is TokKind.Variable or TokKind.Number);
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1]) && !prevIsOperand))
            {
                if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    i += 2;
                    while (i < n && Uri.IsHexDigit(s[i])) i++;
                    list.Add(new Tok(TokKind.Verbatim, s[start..i], start, i));
                    continue;
                }
                while (i < n && char.IsDigit(s[i])) i++;
                if (i < n && s[i] == '.') { i++; while (i < n && char.IsDigit(s[i])) i++; }
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n &&
                    (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                {
                    i += 2;
                    while (i < n && char.IsDigit(s[i])) i++;
                }
                list.Add(new Tok(TokKind.Number, s[start..i], start, i));
                continue;
            }
            if (IsIdentStart(c))
            {
                while (i < n && IsIdentChar(s[i])) i++;
                list.Add(new Tok(TokKind.Word, s[start..i], start, i));
                continue;
            }
            if (i + 1 < n)
            {
                var two = s.Substring(i, 2);
                if (two == "->")
                {
                    bool three = i + 2 < n && s[i + 2] == '>';
                    list.Add(new Tok(TokKind.Symbol, three ? "->>" : "->", start, i + (three ? 3 : 2)));
                    i += three ? 3 : 2;
                    continue;
                }
                if (two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "||" or ":=" or "::" or "&&" or "<<" or ">>")
                {
                    // "<=>" is MariaDB's null-safe equality
                    if (two == "<=" && i + 2 < n && s[i + 2] == '>')
                    {
                        list.Add(new Tok(TokKind.Symbol, "<=>", start, i + 3));
                        i += 3;
                        continue;
                    }
                    list.Add(new Tok(TokKind.Symbol, two, start, i + 2));
                    i += 2;
                    continue;
                }
            }
            list.Add(new Tok(TokKind.Symbol, c.ToString(), start, i + 1));
            i++;
        }
        return list;
    }

    /// <summary>Reads a quoted run starting at s[i] == open; a doubled close char escapes it.</summary>
    private static string ReadQuoted(string s, ref int i, char open, char close)
    {
        var sb = new StringBuilder();
        i++; // opening
        while (i < s.Length)
        {
            if (s[i] == close)
            {
                if (i + 1 < s.Length && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                i++;
                return sb.ToString();
            }
            sb.Append(s[i]);
            i++;
        }
        return sb.ToString(); // unterminated: the server reports it
    }

    /// <summary>Builds the parenthesis tree of a token list.</summary>
    public static List<Node> BuildTree(IEnumerable<Tok> toks)
    {
        var root = new List<Node>();
        var stack = new Stack<List<Node>>();
        var cur = root;
        foreach (var t in toks)
        {
            if (t.IsSym("("))
            {
                var g = new List<Node>();
                cur.Add(new GN(g));
                stack.Push(cur);
                cur = g;
            }
            else if (t.IsSym(")") && stack.Count > 0)
            {
                cur = stack.Pop();
            }
            else
            {
                cur.Add(new TN(t));
            }
        }
        return root;
    }

    public static IEnumerable<Tok> Flatten(IEnumerable<Node> nodes)
    {
        foreach (var n in nodes)
        {
            if (n is TN tn) yield return tn.T;
            else if (n is GN g)
            {
                yield return Tok.S("(");
                foreach (var t in Flatten(g.Items)) yield return t;
                yield return Tok.S(")");
            }
        }
    }

    /// <summary>Parses a piece of SQL written by the stand-in itself into nodes.</summary>
    public static List<Node> Nodes(string sql) => BuildTree(Tokenize(sql));

    private static readonly HashSet<string> SpaceBeforeParen = new(StringComparer.OrdinalIgnoreCase)
    {
        "INTERVAL", "IF", "WHILE", "ELSEIF", "AS", "AND", "OR", "NOT", "IN", "ON", "WHEN", "THEN", "ELSE",
        "EXISTS", "VALUES", "FROM", "JOIN", "SELECT", "WHERE", "HAVING", "BY", "UNION", "ALL", "RETURN",
        "LIKE", "BETWEEN", "IS", "CASE", "DO", "SET", "INTO", "TABLE", "VIEW", "OVER", "USING", "LIMIT",
        "OFFSET", "DEFAULT", "ANY", "SOME", "EXCEPT", "INTERSECT", "DISTINCT", "RETURNS", "WITH"
    };

    /// <summary>Renders tokens as MariaDB SQL text.</summary>
    /// <param name="escapeBackslashes">
    /// True when string literals are T-SQL (a backslash is an ordinary character there, an escape
    /// in MariaDB); false when they may come from MariaDB SQL that EF generated around raw SQL.
    /// </param>
    public static string Render(IEnumerable<Tok> toks, bool escapeBackslashes)
    {
        var sb = new StringBuilder();
        Tok? prev = null;
        foreach (var t in toks)
        {
            if (prev != null && NeedsSpace(prev, t)) sb.Append(' ');
            switch (t.Kind)
            {
                case TokKind.Quoted:
                    // Every quoted name, whether written with brackets, double quotes or
                    // backticks, is output in backticks, because MariaDB without ANSI_QUOTES would
                    // read a double-quoted name as a string.
                    sb.Append('`').Append(t.Text.Replace("`", "``")).Append('`');
                    break;
                case TokKind.String:
                    if (!escapeBackslashes && t.Raw != null)
                        sb.Append(t.Raw);
                    else
                        sb.Append('\'').Append(t.Text.Replace("\\", "\\\\").Replace("'", "''")).Append('\'');
                    break;
                default:
                    sb.Append(t.Text);
                    break;
            }
            prev = t;
        }
        return sb.ToString();
    }

    public static string Render(IEnumerable<Node> nodes, bool escapeBackslashes) => Render(Flatten(nodes), escapeBackslashes);

    private static bool NeedsSpace(Tok prev, Tok cur)
    {
        if (cur.Kind == TokKind.Symbol && cur.Text is "," or ")" or "." or ";") return false;
        if (prev.Kind == TokKind.Symbol && prev.Text is "(" or ".") return false;
        if (cur.IsSym("("))
        {
            if (prev.Kind == TokKind.Word) return SpaceBeforeParen.Contains(prev.Text);
            if (prev.Kind == TokKind.Quoted) return false;
            return true;
        }
        if (prev.IsSym(":") || cur.IsSym(":")) return !(prev.IsName && cur.IsSym(":"));
        return true;
    }
}
