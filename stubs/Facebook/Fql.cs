// Stand-in for Facebook's FQL endpoint (/fql?q=...), part of the Facebook SDK stand-in (namespace
// Facebook), written for this project: a plain local stand-in, not the vendor's code. It runs
// "SELECT cols FROM table [WHERE cond] [ORDER BY col [DESC]] [LIMIT n]" over FBGraph's tables
// (user, friend, score), with AND/OR, =, !=, <, >, IN (list or sub-select), me(), app(), and
// multiqueries ({"query1":"...","query2":"... #query1"}). With no ORDER BY, rows come in table order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using Row = System.Collections.Generic.Dictionary<string, object>;

namespace Facebook
{
    /// <summary>
    /// Errors here are thrown as exceptions to the caller, whereas the Graph API reports a bad FQL
    /// query as an error object in its JSON response.
    /// </summary>
    internal class Fql
    {
        class Cond { public Func<Row, bool> test; }

        readonly Dictionary<string, List<Row>> named = new Dictionary<string, List<Row>>();
        List<string> toks; int pos;

        internal static object Run(string q)
        {
            q = q.Trim();
            Fql fql = new Fql();
            if (!q.StartsWith("{")) return new Row { { "data", fql.Query(q).Cast<object>().ToList() } };
            JsonData multi = JsonMapper.ToObject(q);
            List<object> sets = new List<object>();
            foreach (string name in multi.Keys)
            {
                List<Row> rows = fql.Query((string)multi[name]);
                fql.named["#" + name] = rows;
                sets.Add(new Row { { "name", name }, { "fql_result_set", rows.Cast<object>().ToList() } });
            }
            return new Row { { "data", sets } };
        }

        List<Row> Query(string text)
        {
            toks = Regex.Matches(text, @"#?[A-Za-z_]\w*|\d+(\.\d+)?|'[^']*'|""[^""]*""|!=|<>|>=|<=|[(),=*<>]").Cast<Match>().Select(m => m.Value).ToList();
            pos = 0;
            List<Row> rows = Select();
            if (pos != toks.Count) throw new Exception("unexpected '" + toks[pos] + "'");
            return rows;
        }

        string Peek { get { return pos < toks.Count ? toks[pos] : ""; } }
        bool Accept(string t) { if (string.Equals(Peek, t, StringComparison.OrdinalIgnoreCase)) { pos++; return true; } return false; }
        void Expect(string t) { if (!Accept(t)) throw new Exception("expected " + t + " at '" + Peek + "'"); }
        string Next() { if (pos >= toks.Count) throw new Exception("unexpected end"); return toks[pos++]; }

        List<Row> Select()
        {
            Expect("SELECT");
            List<string> cols = new List<string>();
            do cols.Add(Next()); while (Accept(","));
            Expect("FROM");
            string src = Next();
            List<Row> table;
            if (src.StartsWith("#")) { if (!named.TryGetValue(src, out table)) throw new Exception("unknown query " + src); }
            else table = FBGraph.Table(src.ToLowerInvariant());
            // WHERE may be left out or may test any column here, whereas FQL itself rejects a
            // query whose WHERE clause has no indexable column.
            Cond where = Accept("WHERE") ? Or() : null;
            IEnumerable<Row> rows = table.Where(r => where == null || where.test(r));
            if (Accept("ORDER"))
            {
                Expect("BY");
                string col = Next();
                bool desc = Accept("DESC"); if (!desc) Accept("ASC");
                rows = desc ? rows.OrderByDescending(r => Get(r, col), Comparer) : rows.OrderBy(r => Get(r, col), Comparer);
            }
            if (Accept("LIMIT")) rows = rows.Take(int.Parse(Next(), CultureInfo.InvariantCulture));
            return rows.Select(r => cols.Contains("*") ? new Row(r) : cols.ToDictionary(c => c, c => Get(r, c))).ToList();
        }

        Cond Or()
        {
            Cond c = And();
            while (Accept("OR")) { Func<Row, bool> a = c.test, b = And().test; c = new Cond { test = r => a(r) || b(r) }; }
            return c;
        }

        Cond And()
        {
            Cond c = Prim();
            while (Accept("AND")) { Func<Row, bool> a = c.test, b = Prim().test; c = new Cond { test = r => a(r) && b(r) }; }
            return c;
        }

        Cond Prim()
        {
            if (Accept("(")) { Cond inner = Or(); Expect(")"); return new Cond { test = inner.test }; }
            Func<Row, object> left = Operand();
            if (Accept("IN"))
            {
                Expect("(");
                List<string> list;
                if (string.Equals(Peek, "SELECT", StringComparison.OrdinalIgnoreCase))
                    list = Select().Select(r => Str(r.Values.First())).ToList();
                else { list = new List<string>(); do list.Add(Str(Operand()(null))); while (Accept(",")); }
                Expect(")");
                return new Cond { test = r => list.Contains(Str(left(r))) };
            }
            string op = Next();
            Func<Row, object> right = Operand();
            Func<int, bool> ok;
            switch (op)
            {
                case "=": ok = n => n == 0; break;
                case "!=": case "<>": ok = n => n != 0; break;
                case "<": ok = n => n < 0; break;
                case ">": ok = n => n > 0; break;
                case "<=": ok = n => n <= 0; break;
                case ">=": ok = n => n >= 0; break;
                default: throw new Exception("unknown operator " + op);
            }
            return new Cond { test = r => ok(Comparer.Compare(left(r), right(r))) };
        }

        Func<Row, object> Operand()
        {
            string t = Next();
            if (t.StartsWith("'") || t.StartsWith("\"")) { string s = t.Substring(1, t.Length - 2); return r => s; }
            if (char.IsDigit(t[0])) return r => t;
            if (Accept("("))
            {
                Expect(")");
                switch (t.ToLowerInvariant())
                {
                    case "me": return r => FB.UserId;
                    case "app": return r => FBGraph.appId;
                    case "now": return r => (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                }
                // Only me(), app() and now() exist in this stub, and any other function name
                // throws, though FQL also defines string functions such as strlen and lower.
                throw new Exception("unknown function " + t);
            }
            return r => Get(r, t);
        }

        static object Get(Row r, string col)
        {
            object v;
            if (r == null || !r.TryGetValue(col, out v)) throw new Exception("unknown column " + col);
            return v;
        }

        static string Str(object o) { return o is bool ? ((bool)o ? "1" : "0") : Convert.ToString(o, CultureInfo.InvariantCulture); }

        static readonly IComparer<object> Comparer = Comparer<object>.Create((a, b) =>
        {
            string x = Str(a), y = Str(b);
            double dx, dy;
            if (double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out dx) && double.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                return dx.CompareTo(dy);
            return string.CompareOrdinal(x, y);
        });
    }
}
