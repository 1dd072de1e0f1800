// Stand-in for the Jet/ACE OLE DB provider used where Windows' OleDb is absent, over SQLite:
// rewrites the Access (Jet 4.0, ANSI-92 as through OLE DB) SQL that the program sends into
// SQLite's. A small tokenizer turns the text into a tree of tokens and parenthesised groups;
// the rewrites work on that tree, never inside string literals.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.Data.OleDb
{
    internal enum TK { Word, Quoted, Str, Num, Date, Param, Op, Group }

    internal sealed class Node
    {
        public TK K;
        public string T;
        public List<Node> Kids;
        public Node(TK k, string t) { K = k; T = t; }
        public static Node G(List<Node> kids) => new Node(TK.Group, null) { Kids = kids };
        public static Node W(string w) => new Node(TK.Word, w);
        public static Node O(string o) => new Node(TK.Op, o);
        public bool IsName => K == TK.Word || K == TK.Quoted;
        public bool Is(string w) => K == TK.Word && string.Equals(T, w, StringComparison.OrdinalIgnoreCase);
        public bool IsOp(string o) => K == TK.Op && T == o;
    }

    /// <summary>One select-list column: the type its expression gives, and whether Jet names it ExprNNNN.</summary>
    internal sealed class ItemInfo { public Type Hint; public bool ExprName; }

    /// <summary>What one Jet statement becomes: statements run first, then Main (may be null).</summary>
    internal sealed class Translated
    {
        public List<string> Pre = new List<string>();
        public string Main;
        public bool IsQuery, SchemaChanged;
        public List<ItemInfo> Items;
        public List<int> ParamOrder = new List<int>();   // @pN -> index into OleDbCommand.Parameters
        public HashSet<int> DateParams = new HashSet<int>();
    }

    internal sealed class JetSql
    {
        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT","FROM","WHERE","AND","OR","NOT","AS","ON","INNER","LEFT","RIGHT","OUTER","JOIN","FULL","CROSS",
            "UNION","ALL","ORDER","GROUP","BY","HAVING","SET","VALUES","INTO","IN","IS","LIKE","BETWEEN","CASE","WHEN",
            "THEN","ELSE","END","ASC","DESC","DISTINCT","TOP","LIMIT","EXISTS","UPDATE","DELETE","INSERT" };
        static readonly HashSet<string> Cmp = new HashSet<string> { "=", "<>", "<", ">", "<=", ">=", "!=" };

        readonly OleDbConnection con;
        readonly List<string> scopeTables = new List<string>();
        readonly Dictionary<string, string> aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Translated r;

        public JetSql(OleDbConnection c) { con = c; }

        #region tokens
        static List<Node> Tokenize(string s)
        {
            var l = new List<Node>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '\'' || c == '"')
                {
                    var sb = new StringBuilder();
                    for (i++; ; i++)
                    {
                        if (i >= s.Length) throw new OleDbException("Syntax error in string in query expression '" + s + "'.");
                        if (s[i] == c) { if (i + 1 < s.Length && s[i + 1] == c) { sb.Append(c); i++; } else { i++; break; } }
                        else sb.Append(s[i]);
                    }
                    l.Add(new Node(TK.Str, sb.ToString()));    // Jet takes "..." as a string too
                }
                else if (c == '[' || c == '#' || c == '`')
                {
                    int e = s.IndexOf(c == '[' ? ']' : c, i + 1);
                    if (e < 0) throw new OleDbException("Syntax error in query expression '" + s.Substring(i) + "'.");
                    string t = s.Substring(i + 1, e - i - 1);
                    i = e + 1;
                    if (c == '#') { l.Add(new Node(TK.Date, t)); continue; }
                    // [Table.Column] written as one name: Jet resolves it as a qualified name
                    int dot = t.IndexOf('.');
                    if (dot > 0 && dot < t.Length - 1) { l.Add(new Node(TK.Quoted, t.Substring(0, dot))); l.Add(Node.O(".")); t = t.Substring(dot + 1); }
                    l.Add(new Node(TK.Quoted, t));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    int st = i;
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E') && i + 1 < s.Length && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+'))
                        for (i += 2; i < s.Length && char.IsDigit(s[i]); i++) { }
                    l.Add(new Node(TK.Num, s.Substring(st, i - st)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '$')
                {
                    int st = i;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '$')) i++;
                    string w = s.Substring(st, i - st);
                    l.Add(new Node(w[0] == '@' ? TK.Param : TK.Word, w));
                }
                else if (c == '?') { l.Add(new Node(TK.Param, "?")); i++; }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    string op = two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "||" ? two : c.ToString();
                    l.Add(Node.O(op));
                    i += op.Length;
                }
            }
            return l;
        }

        static List<Node> Tree(List<Node> flat, ref int i, bool inner)
        {
            var seq = new List<Node>();
            while (i < flat.Count)
            {
                Node n = flat[i++];
                if (n.IsOp("(")) seq.Add(Node.G(Tree(flat, ref i, true)));
                else if (n.IsOp(")")) { if (inner) return seq; throw new OleDbException("Syntax error: unbalanced ')'."); }
                else seq.Add(n);
            }
            if (inner) throw new OleDbException("Syntax error: missing ')'.");
            return seq;
        }

        public static string Emit(IEnumerable<Node> seq)
        {
            var sb = new StringBuilder();
            Emit(seq, sb);
            return sb.ToString();
        }

        static void Emit(IEnumerable<Node> seq, StringBuilder sb)
        {
            bool glue = true;
            foreach (Node n in seq)
            {
                if (!glue && !n.IsOp(".") && !n.IsOp(",")) sb.Append(' ');
                glue = n.IsOp(".");
                switch (n.K)
                {
                    case TK.Group: sb.Append('('); Emit(n.Kids, sb); sb.Append(')'); break;
                    case TK.Quoted: sb.Append('"').Append(n.T.Replace("\"", "\"\"")).Append('"'); break;
                    case TK.Str: sb.Append('\'').Append(n.T.Replace("'", "''")).Append('\''); break;
                    default: sb.Append(n.T); break;
                }
            }
        }

        static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        static List<List<Node>> Split(List<Node> seq, Func<Node, bool> sep)
        {
            var parts = new List<List<Node>> { new List<Node>() };
            foreach (Node n in seq) { if (sep(n)) parts.Add(new List<Node>()); else parts[parts.Count - 1].Add(n); }
            return parts;
        }

        static List<List<Node>> Commas(List<Node> seq) => Split(seq, n => n.IsOp(","));
        #endregion

        #region statements
        public Translated Translate(string sql)
        {
            r = new Translated();
            con.CheckSchemaVersion();
            int i = 0;
            List<Node> flat = Tokenize(sql);
            while (flat.Count > 0 && flat[flat.Count - 1].IsOp(";")) flat.RemoveAt(flat.Count - 1);
            // Parameters are bound by position as with OleDb: each ? is the next one, a named marker
            // (@x) takes the next position where it first occurs and keeps it
            var named = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            int next = 0;
            for (int k = 0; k < flat.Count; k++)
            {
                if (flat[k].K != TK.Param) continue;
                if (flat[k].T == "?" || !named.TryGetValue(flat[k].T, out int idx))
                {
                    idx = next++;
                    if (flat[k].T != "?") named[flat[k].T] = idx;
                }
                r.ParamOrder.Add(idx);
                flat[k].T = "@p" + r.ParamOrder.Count;
            }
            BuildScope(flat);
            List<Node> s = Tree(flat, ref i, false);
            while (s.Count == 1 && s[0].K == TK.Group) s = s[0].Kids;   // (SELECT * INTO ... )
            if (s.Count == 0) throw new OleDbException("Invalid SQL statement; expected 'DELETE', 'INSERT', 'PROCEDURE', 'SELECT', or 'UPDATE'.");

            if (s[0].Is("CREATE") && s.Count > 1 && s[1].Is("TABLE")) CreateTable(s);
            else if (s[0].Is("CREATE") && s.Count > 2 && (s[1].Is("INDEX") || s[1].Is("UNIQUE"))) CreateIndex(s);
            else if (s[0].Is("ALTER") && s.Count > 3 && s[1].Is("TABLE")) AlterTable(s);
            else if (s[0].Is("SELECT") && s.Any(n => n.Is("INTO"))) { s = Rw(s); SelectInto(s, s.FindIndex(n => n.Is("INTO"))); }
            else
            {
                if (s[0].Is("DELETE"))
                    while (s.Count > 1 && !s[1].Is("FROM")) s.RemoveAt(1);   // DELETE * FROM, DELETE T.* FROM
                s = Rw(s);
                if (s[0].Is("INSERT")) InsertDates(s);
                if (s[0].Is("UPDATE")) UpdateTargets(s);
                r.IsQuery = s[0].Is("SELECT");
                if (r.IsQuery) r.Items = SelectItems(s);
                r.SchemaChanged = s[0].Is("DROP") || s[0].Is("CREATE");
                r.Main = Emit(s);
            }
            return r;
        }

        /// <summary>Tables named in the statement and their aliases, for column type look-ups.</summary>
        void BuildScope(List<Node> flat)
        {
            for (int k = 0; k < flat.Count; k++)
            {
                if (!flat[k].IsName || (k > 0 && flat[k - 1].IsOp(".")) || (k + 1 < flat.Count && flat[k + 1].IsOp("."))
                    || con.Table(flat[k].T) == null) continue;
                if (!scopeTables.Contains(flat[k].T, StringComparer.OrdinalIgnoreCase)) scopeTables.Add(flat[k].T);
                int a = k + 1 < flat.Count && flat[k + 1].Is("AS") ? k + 2 : k + 1;
                if (a < flat.Count && flat[a].IsName && !Keywords.Contains(flat[a].T) && con.Table(flat[a].T) == null)
                    aliases[flat[a].T] = flat[k].T;
            }
        }

        JetColumn Column(string qual, string col)
        {
            if (qual != null)
                return con.Table(aliases.TryGetValue(qual, out string t) ? t : qual)?.Find(col);
            foreach (string t in scopeTables)
                if (con.Table(t)?.Find(col) is JetColumn c) return c;
            return null;
        }

        /// <summary>A column reference ([qual .] name) ending at index e, or null.</summary>
        JetColumn ColumnEndingAt(List<Node> s, int e, out int start)
        {
            start = e;
            if (e < 0 || e >= s.Count || !s[e].IsName) return null;
            if (e >= 2 && s[e - 1].IsOp(".") && s[e - 2].IsName) { start = e - 2; return Column(s[e - 2].T, s[e].T); }
            return Column(null, s[e].T);
        }

        JetColumn ColumnStartingAt(List<Node> s, int b)
        {
            if (b >= s.Count || !s[b].IsName || (b + 1 < s.Count && s[b + 1].K == TK.Group)) return null;
            if (b + 2 < s.Count && s[b + 1].IsOp(".") && s[b + 2].IsName) return Column(s[b].T, s[b + 2].T);
            return Column(null, s[b].T);
        }
        #endregion

        #region expressions
        /// <summary>Rewrites one level of the tree (and, first, every group inside it).</summary>
        List<Node> Rw(List<Node> s)
        {
            foreach (Node n in s) if (n.K == TK.Group) n.Kids = Rw(n.Kids);
            string limit = null;
            for (int i = 0; i < s.Count; i++)
            {
                Node n = s[i];
                bool qualified = (i > 0 && s[i - 1].IsOp(".")) || (i + 1 < s.Count && s[i + 1].IsOp("."));
                Node next = i + 1 < s.Count ? s[i + 1] : null;
                if (n.K == TK.Date)
                {
                    if (!JetTypes.TryParseDate(n.T, true, out DateTime d)) throw new OleDbException("Syntax error in date in query expression '#" + n.T + "#'.");
                    s[i] = new Node(TK.Str, JetTypes.Canonical(d));
                }
                else if ((n.Is("TRUE") || n.Is("FALSE")) && !qualified) s[i] = new Node(TK.Num, n.Is("TRUE") ? "-1" : "0");
                else if ((n.Is("Now") || n.Is("Date")) && next?.K == TK.Group && next.Kids.Count == 0 && !qualified)
                    s[i] = Node.W(n.Is("Now") ? "jet_now" : "jet_date");
                else if (n.Is("SWITCH") && next?.K == TK.Group)
                {
                    // SWITCH(c1, v1, c2, v2, ...) -> CASE WHEN c1 THEN v1 ... END (no match: Null, as in Jet)
                    var parts = Commas(next.Kids);
                    if (parts.Count % 2 != 0) throw new OleDbException("Wrong number of arguments used with function in query expression 'SWITCH'.");
                    var cs = new List<Node> { Node.W("CASE") };
                    for (int p = 0; p < parts.Count; p += 2)
                    { cs.Add(Node.W("WHEN")); cs.AddRange(parts[p]); cs.Add(Node.W("THEN")); cs.AddRange(parts[p + 1]); }
                    cs.Add(Node.W("END"));
                    s[i] = Node.G(cs);
                    s.RemoveAt(i + 1);
                }
                else if (n.Is("TOP") && next?.K == TK.Num && i > 0 && (s[i - 1].Is("SELECT") || s[i - 1].Is("DISTINCT")))
                { limit = next.T; s.RemoveRange(i, 2); i--; }
                else if (n.Is("IN") && next?.K == TK.Str && i > 0 && s[i - 1].IsName)
                {
                    // Table IN '<file>.mdb': the other database is attached and the table qualified
                    string schema = con.Attach(next.T);
                    s.RemoveRange(i, 2);
                    s.InsertRange(i - 1, new[] { Node.W(schema), Node.O(".") });
                }
            }
            DateArithmetic(s);
            DateLiterals(s);
            for (int i = 0; i < s.Count; i++)
                if (s[i].IsOp("/")) { s.InsertRange(i, new[] { Node.O("*"), new Node(TK.Num, "1.0") }); i += 2; } // Jet's / is never integer division
            s = Segments(s, false);
            s = Segments(s, true);
            // LIMIT stops at exactly N rows, whereas Jet's TOP N also returns every row that ties
            // with the last one on the ORDER BY values.
            if (limit != null) { s.Add(Node.W("LIMIT")); s.Add(new Node(TK.Num, limit)); }
            return s;
        }

        /// <summary>Now()-N, Date()+N: N days (Jet dates are numbers of days).</summary>
        static void DateArithmetic(List<Node> s)
        {
            for (int i = 0; i + 3 < s.Count; i++)
            {
                if (!(s[i].Is("jet_now") || s[i].Is("jet_date")) || !(s[i + 2].IsOp("-") || s[i + 2].IsOp("+"))) continue;
                int len = !s[i + 3].IsName || i + 4 >= s.Count ? 1 : s[i + 4].K == TK.Group ? 2 : s[i + 4].IsOp(".") && i + 5 < s.Count ? 3 : 1;
                var arg = new List<Node> { new Node(TK.Str, "d"), Node.O(",") };
                if (s[i + 2].IsOp("-")) arg.Add(Node.O("-"));
                arg.Add(Node.G(s.GetRange(i + 3, len)));
                arg.Add(Node.O(","));
                arg.AddRange(s.GetRange(i, 2));
                s.RemoveRange(i, 3 + len);
                s.InsertRange(i, new[] { Node.W("DateAdd"), Node.G(arg) });
            }
        }

        /// <summary>Text compared with a date column is converted to a date, as Jet does.</summary>
        void DateLiterals(List<Node> s)
        {
            for (int i = 1; i + 1 < s.Count; i++)
            {
                if (s[i].K == TK.Op && Cmp.Contains(s[i].T))
                {
                    if (ColumnEndingAt(s, i - 1, out _)?.Type == typeof(DateTime)) ToDateLiteral(s[i + 1]);
                    if (ColumnStartingAt(s, i + 1)?.Type == typeof(DateTime)) ToDateLiteral(s[i - 1]);
                }
            }
        }

        void ToDateLiteral(Node n)
        {
            if (n.K == TK.Param) { r.DateParams.Add(int.Parse(n.T.Substring(2)) - 1); return; }
            if (n.K != TK.Str) return;
            if (!JetTypes.TryParseDate(n.T, false, out DateTime d)) throw new OleDbException("Data type mismatch in criteria expression.");
            n.T = JetTypes.Canonical(d);
        }

        static bool Boundary(Node n, bool amp) =>
            (n.K == TK.Op && (n.T == "," || n.T == ";" || Cmp.Contains(n.T) || (!amp && n.T == "&")))
            || (n.K == TK.Word && Keywords.Contains(n.T));

        /// <summary>
        /// Within each run of nodes between boundaries: amp = false turns + with a text operand
        /// into || (Jet adds strings with +); amp = true turns a &amp; b into jet_cat(a, b).
        /// </summary>
        List<Node> Segments(List<Node> s, bool amp)
        {
            var o = new List<Node>();
            int i = 0;
            while (i < s.Count)
            {
                if (Boundary(s[i], amp)) { o.Add(s[i++]); continue; }
                int b = i;
                while (i < s.Count && !Boundary(s[i], amp)) i++;
                List<Node> seg = s.GetRange(b, i - b);
                var ops = Split(seg, n => n.IsOp(amp ? "&" : "+"));
                if (ops.Count < 2 || ops.Any(p => p.Count == 0)) { o.AddRange(seg); continue; }
                if (amp)
                {
                    var args = new List<Node>();
                    foreach (var p in ops) { if (args.Count > 0) args.Add(Node.O(",")); args.AddRange(p); }
                    o.Add(Node.W("jet_cat"));
                    o.Add(Node.G(args));
                }
                else if (!seg.Any(n => n.IsOp("-") || n.IsOp("*") || n.IsOp("/"))
                    && ops.Select(p => Infer(p).Item1).ToList() is var ts
                    && ts.Contains(typeof(string)) && ts.All(x => x == null || x == typeof(string)))
                {
                    for (int k = 0; k < ops.Count; k++)
                    {
                        if (k > 0) o.Add(Node.O("||"));
                        o.Add(ops[k].Count == 1 ? ops[k][0] : Node.G(ops[k]));
                    }
                }
                else o.AddRange(seg);
            }
            return o;
        }

        /// <summary>The CLR type an expression gives in Jet (null: unknown) and whether it is a plain column.</summary>
        Tuple<Type, bool> Infer(List<Node> e)
        {
            Type t = null;
            if (e.Count == 1 && e[0].K == TK.Group)
                return e[0].Kids.Count > 0 && e[0].Kids[0].Is("SELECT")
                    ? Tuple.Create(SelectItems(e[0].Kids)?.FirstOrDefault()?.Hint, false) : Infer(e[0].Kids);
            if ((e.Count == 1 || e.Count == 3) && ColumnEndingAt(e, e.Count - 1, out int st) is var c && st == 0 && e[0].IsName)
                return Tuple.Create(c?.Type, true);
            if (e.Count == 1 && e[0].K == TK.Str) t = typeof(string);
            else if (e.Count <= 2 && e[e.Count - 1].K == TK.Num && (e.Count == 1 || e[0].IsOp("-")))
                t = e[e.Count - 1].T.Contains('.') || e[e.Count - 1].T.Contains('e') || e[e.Count - 1].T.Contains('E') ? typeof(double) : typeof(int);
            else if (e.Count == 2 && e[0].K == TK.Word && e[1].K == TK.Group)
            {
                var args = Commas(e[1].Kids);
                switch (e[0].T.ToLowerInvariant())
                {
                    case "count": t = typeof(int); break;
                    case "avg": t = typeof(double); break;
                    case "max": case "min": case "first": case "last": t = Infer(args[0]).Item1; break;
                    case "sum":
                        t = Infer(args[0]).Item1;
                        if (t == typeof(float)) t = typeof(double);
                        else if (t == typeof(short) || t == typeof(byte)) t = typeof(int);
                        break;
                    case "jet_now": case "jet_date": case "dateadd": t = typeof(DateTime); break;
                    case "datepart": case "year": t = typeof(short); break;
                    case "isnumeric": t = typeof(bool); break;
                    case "left": case "right": case "trim": case "ltrim": case "rtrim": case "jet_cat": t = typeof(string); break;
                }
            }
            else if (e.Count > 0 && e[0].Is("CASE"))
            {
                var ts = new List<Type>();    // every THEN / ELSE value
                for (int k = 0; k < e.Count; k++)
                    if (e[k].Is("THEN") || e[k].Is("ELSE"))
                    {
                        int en = e.FindIndex(k + 1, n => n.Is("WHEN") || n.Is("ELSE") || n.Is("END"));
                        ts.Add(Infer(e.GetRange(k + 1, (en < 0 ? e.Count : en) - k - 1)).Item1);
                    }
                t = Widest(ts);
            }
            else if (e.Any(n => n.IsOp("||"))) t = typeof(string);
            else if (e.Any(n => n.IsOp("+") || n.IsOp("-") || n.IsOp("*") || n.IsOp("/")))
                t = Widest(Split(e, n => n.IsOp("+") || n.IsOp("-") || n.IsOp("*") || n.IsOp("/"))
                    .Where(p => p.Count > 0).Select(p => Infer(p).Item1).ToList());
            return Tuple.Create(t, false);
        }

        static Type Widest(List<Type> ts)
        {
            if (ts.Count == 0) return null;
            if (ts.All(x => x == ts[0])) return ts[0];
            if (ts.Contains(typeof(string))) return typeof(string);
            if (ts.Contains(typeof(DateTime))) return typeof(DateTime);     // date +- days
            if (ts.Contains(typeof(double)) || ts.Contains(typeof(float))) return typeof(double);
            if (ts.Contains(null)) return null;
            return ts.Contains(typeof(decimal)) ? typeof(decimal) : typeof(int);
        }

        /// <summary>The select list of a (sub)query; stops at the first * (its columns come from SQLite).</summary>
        List<ItemInfo> SelectItems(List<Node> s)
        {
            int b = 1;
            while (b < s.Count && (s[b].Is("DISTINCT") || s[b].Is("ALL"))) b++;
            int e = s.FindIndex(b, n => n.Is("FROM") || n.Is("INTO") || n.Is("WHERE") || n.Is("UNION") || n.Is("ORDER") || n.Is("GROUP") || n.Is("LIMIT"));
            var items = new List<ItemInfo>();
            foreach (var p in Commas(s.GetRange(b, (e < 0 ? s.Count : e) - b)))
            {
                if (p.Count == 0 || p[p.Count - 1].IsOp("*")) break;
                bool alias = p.Count > 2 && p[p.Count - 2].Is("AS");
                var inf = Infer(alias ? p.GetRange(0, p.Count - 2) : p);
                items.Add(new ItemInfo { Hint = inf.Item1, ExprName = !alias && !inf.Item2 });
            }
            return items;
        }
        #endregion

        #region DML details
        /// <summary>INSERT INTO T (cols) VALUES (...): text written into a date column becomes a date.</summary>
        void InsertDates(List<Node> s)
        {
            int v = s.FindIndex(n => n.Is("VALUES"));
            if (v < 3 || v + 1 >= s.Count || s[v + 1].K != TK.Group || !s[1].Is("INTO")) return;
            JetTable t = con.Table(s[2].T);
            if (t == null) return;
            List<string> cols = s[v - 1].K == TK.Group
                ? Commas(s[v - 1].Kids).Select(p => p.Count > 0 ? p[p.Count - 1].T : null).ToList()
                : t.Columns.Select(c => c.Name).ToList();
            var vals = Commas(s[v + 1].Kids);
            for (int k = 0; k < vals.Count && k < cols.Count; k++)
                if (vals[k].Count == 1 && t.Find(cols[k])?.Type == typeof(DateTime)) ToDateLiteral(vals[k][0]);
        }

        /// <summary>UPDATE T SET T.c = ...: SQLite takes no table name in front of the assigned column.</summary>
        static void UpdateTargets(List<Node> s)
        {
            int i = s.FindIndex(n => n.Is("SET"));
            if (i < 0) return;
            for (i++; i + 3 < s.Count && !s[i].Is("WHERE"); i++)
                if ((s[i - 1].Is("SET") || s[i - 1].IsOp(",")) && s[i].IsName && s[i + 1].IsOp(".") && s[i + 2].IsName && s[i + 3].IsOp("="))
                    s.RemoveRange(i, 2);
        }

        /// <summary>SELECT ... INTO T FROM ...: a new table with the declared types of the selected columns.</summary>
        void SelectInto(List<Node> s, int into)
        {
            string table = s[into + 1].T;
            s.RemoveRange(into, 2);
            string select = Emit(s);
            var items = SelectItems(s);
            var cols = new List<string>();
            int k = 0;
            foreach (var d in con.Describe(select))
            {
                string decl = d.Item2;
                Type hint = k < items.Count ? items[k].Hint : null;
                if (JetTypes.ClrType(decl) == null || (hint != null && k < items.Count && items[k].ExprName)) decl = JetTypes.SqliteDecl(hint);
                if (JetTypes.BaseName(decl) == "INTEGER") decl = "INT";    // an AutoNumber arrives as Long
                cols.Add(Q(d.Item1) + " " + decl + (JetTypes.IsText(decl) ? " COLLATE NOCASE" : ""));
                k++;
            }
            r.Pre.Add("CREATE TABLE " + Q(table) + " (" + string.Join(", ", cols) + ")");
            r.Main = "INSERT INTO " + Q(table) + " " + select;
            r.SchemaChanged = true;
        }
        #endregion

        #region DDL
        /// <summary>One Jet column definition as SQLite's; flags PRIMARY KEY / UNIQUE for ALTER TABLE ADD.</summary>
        string ColumnDef(List<Node> d, out bool keyOrUnique, out bool counter)
        {
            keyOrUnique = false;
            if (d.Count < 2 || !d[0].IsName || d[1].K != TK.Word)
                throw new OleDbException("Syntax error in field definition.");   // Jet needs a type for every field
            int i = 2;
            string args = null;
            if (i < d.Count && d[i].K == TK.Group) args = Emit(new[] { d[i++] }).Replace(" ", "");
            string decl = JetTypes.SqliteDecl(d[1].T.ToUpperInvariant(), args, out counter);
            if (counter) return Q(d[0].T) + " INTEGER PRIMARY KEY AUTOINCREMENT";
            var sb = new StringBuilder(Q(d[0].T) + " " + decl);
            // "INTEGER 1" (sent by the V5 upgrade): a bare number after the type is not Jet syntax for
            // a default. Jet 4.0 ran these statements, so the number is taken as an ignored size
            // argument: the column is a plain Long without default, as "INTEGER(1)" would be.
            if (i < d.Count && d[i].K == TK.Num) i++;
            while (i < d.Count)
            {
                Node n = d[i++];
                if (n.Is("NOT") && i < d.Count && d[i].Is("NULL")) { sb.Append(" NOT NULL"); i++; }
                else if (n.Is("NULL")) { }
                else if (n.Is("DEFAULT") && i < d.Count)
                {
                    var e = new List<Node> { d[i++] };
                    while (i < d.Count && !(d[i].Is("NOT") || d[i].Is("NULL") || d[i].Is("PRIMARY") || d[i].Is("UNIQUE") || d[i].Is("CONSTRAINT") || d[i].Is("REFERENCES")))
                        e.Add(d[i++]);
                    e = Rw(e);
                    bool literal = e.Count == 1 && (e[0].K == TK.Str || e[0].K == TK.Num || e[0].Is("NULL"));
                    sb.Append(" DEFAULT ").Append(literal ? Emit(e) : "(" + Emit(e) + ")");
                }
                else if (n.Is("PRIMARY") && i < d.Count && d[i].Is("KEY")) { sb.Append(" PRIMARY KEY"); keyOrUnique = true; i++; }
                else if (n.Is("UNIQUE")) { sb.Append(" UNIQUE"); keyOrUnique = true; }
                else if (n.Is("CONSTRAINT") && i < d.Count) i++;                  // the constraint's name
                else if (n.Is("REFERENCES")) { while (i < d.Count && (d[i].IsName || d[i].K == TK.Group)) i++; }  // foreign key: ignored
                else throw new OleDbException("Syntax error in field definition near '" + (n.T ?? Emit(new[] { n })) + "'.");
            }
            // SQLite's NOCASE folds only ASCII letters, so text such as Ä and ä still compares as
            // different here, unlike Jet.
            if (JetTypes.IsText(decl)) sb.Append(" COLLATE NOCASE");             // Jet compares text without case
            return sb.ToString();
        }

        static List<Node> Cols(Node g) => g.Kids.Where(n => n.IsName).ToList();
        static string ColList(Node g) => string.Join(", ", Commas(g.Kids).Where(p => p.Count > 0)
            .Select(p => Q(p[0].T) + (p.Count > 1 && (p[1].Is("ASC") || p[1].Is("DESC")) ? " " + p[1].T.ToUpperInvariant() : "")));

        void CreateTable(List<Node> s)
        {
            if (s.Count < 4 || !s[2].IsName || s[3].K != TK.Group) throw new OleDbException("Syntax error in CREATE TABLE statement.");
            var defs = new List<string>();
            bool hasCounter = false;
            foreach (var d in Commas(s[3].Kids))
            {
                var p = d;
                if (p.Count > 1 && p[0].Is("CONSTRAINT")) p = p.GetRange(2, p.Count - 2);
                if (p.Count > 0 && p[0].Is("FOREIGN")) { CheckReferences(p); continue; }
                if (p.Count > 1 && (p[0].Is("PRIMARY") || p[0].Is("UNIQUE")) && p[p.Count - 1].K == TK.Group)
                { defs.Add((p[0].Is("PRIMARY") ? "PRIMARY KEY (" : "UNIQUE (") + ColList(p[p.Count - 1]) + ")"); continue; }
                defs.Add(ColumnDef(p, out _, out bool counter));
                hasCounter |= counter;
            }
            // SQLite allows one primary key: with an AutoNumber, other keys become unique
            if (hasCounter)
                for (int k = 0; k < defs.Count; k++)
                    if (!defs[k].EndsWith("AUTOINCREMENT")) defs[k] = defs[k].Replace("PRIMARY KEY", "UNIQUE");
            r.Main = "CREATE TABLE " + Q(s[2].T) + " (" + string.Join(", ", defs) + ")";
            r.SchemaChanged = true;
        }

        void CreateIndex(List<Node> s)
        {
            bool unique = s[1].Is("UNIQUE");
            int i = unique ? 3 : 2;
            if (s.Count < i + 3 || !s[i].IsName || !s[i + 1].Is("ON") || s[i + 3].K != TK.Group)
                throw new OleDbException("Syntax error in CREATE INDEX statement.");
            // WITH PRIMARY makes it the primary key; DISALLOW NULL / IGNORE NULL are not kept
            if (s.Skip(i + 4).Any(n => n.Is("PRIMARY"))) unique = true;
            // Jet's index names are per table, SQLite's per database: stored as "Table.Index"
            r.Main = "CREATE " + (unique ? "UNIQUE " : "") + "INDEX " + Q(s[i + 2].T + "." + s[i].T) + " ON " + Q(s[i + 2].T) + " (" + ColList(s[i + 3]) + ")";
            r.SchemaChanged = true;
        }

        void CheckReferences(List<Node> p)
        {
            // FOREIGN KEY (c) REFERENCES T (c): SQLite can not add a constraint to a table, so it is
            // accepted without being enforced; Jet's errors for unknown tables/columns are kept.
            int k = p.FindIndex(n => n.Is("REFERENCES"));
            JetTable t = k > 0 && k + 1 < p.Count ? con.Table(p[k + 1].T) : null;
            if (t == null) throw new OleDbException("The Microsoft Jet database engine cannot find the input table or query '" + (k > 0 && k + 1 < p.Count ? p[k + 1].T : "") + "'.");
            if (k + 2 < p.Count && p[k + 2].K == TK.Group)
                foreach (Node c in Cols(p[k + 2]))
                    if (t.Find(c.T) == null) throw new OleDbException("Field '" + c.T + "' not found in table '" + t.Name + "'.");
        }

        void AlterTable(List<Node> s)
        {
            string table = s[2].T;
            JetTable t = con.Table(table) ?? throw new OleDbException("Table '" + table + "' does not exist.");
            // Only ADD and ALTER are handled, so Jet's ALTER TABLE ... DROP COLUMN and DROP
            // CONSTRAINT end in the syntax error below.
            Node verb = s[3];
            var rest = s.Skip(4).ToList();
            r.SchemaChanged = true;
            if (verb.Is("ADD") && rest.Count > 0 && rest[0].Is("CONSTRAINT") && rest.Count > 2)
            {
                // ADD CONSTRAINT with PRIMARY KEY becomes a unique index here, not the table's
                // primary key as in Jet.
                var p = rest.Skip(2).ToList();
                if (p[0].Is("FOREIGN")) { foreach (Node c in Cols(p[2])) if (t.Find(c.T) == null) throw new OleDbException("Field '" + c.T + "' not found."); CheckReferences(p); }
                else if ((p[0].Is("PRIMARY") || p[0].Is("UNIQUE")) && p[p.Count - 1].K == TK.Group)
                    r.Main = "CREATE UNIQUE INDEX " + Q(table + "." + rest[1].T) + " ON " + Q(table) + " (" + ColList(p[p.Count - 1]) + ")";
                else throw new OleDbException("Syntax error in CONSTRAINT clause.");
            }
            else if (verb.Is("ADD"))
            {
                // ADD [COLUMN] a type, [COLUMN] b type ...: one SQLite statement each
                foreach (var d in Commas(rest))
                {
                    var p = d.Count > 0 && d[0].Is("COLUMN") ? d.Skip(1).ToList() : d;
                    string def = ColumnDef(p, out bool key, out bool counter);
                    if (counter) throw new OleDbException("An AutoNumber field can not be added to an existing table here.");
                    r.Pre.Add("ALTER TABLE " + Q(table) + " ADD COLUMN " + def.Replace(" PRIMARY KEY", "").Replace(" UNIQUE", ""));
                    if (key) r.Pre.Add("CREATE UNIQUE INDEX " + Q(table + "." + p[0].T) + " ON " + Q(table) + " (" + Q(p[0].T) + ")");
                }
            }
            else if (verb.Is("ALTER"))
            {
                var p = rest.Count > 0 && rest[0].Is("COLUMN") ? rest.Skip(1).ToList() : rest;
                string def = ColumnDef(p, out _, out _);
                if (t.Find(p[0].T) == null) throw new OleDbException("Field '" + p[0].T + "' not found in table '" + table + "'.");
                r.Pre.AddRange(con.Rebuild(t, p[0].T, def));
            }
            else throw new OleDbException("Syntax error in ALTER TABLE statement.");
        }
        #endregion
    }
}
