// Part of the SQL Server stand-in (stubs/SqlServer): rewrites one T-SQL statement (tokens) into
// PostgreSQL text by general rules on T-SQL constructs: bracketed and temporary names, N'' strings,
// TOP, ORDER BY (NULL sorts lowest), table hints (UPDLOCK as FOR UPDATE), OUTER/CROSS APPLY,
// LIKE with [...] classes (as SIMILAR TO), CONVERT/TRY_CONVERT and T-SQL type names,
// SELECT ... INTO #temp, OUTPUT INSERTED, UPDATE ... FROM that names its target again, CREATE TABLE
// with T-SQL types and IDENTITY. Functions such as ISNULL, NEWID and LEN and the '+' on strings
// are defined in PostgreSQL by Compat.sql.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    public enum TypeCategory { String, Guid, Int16, Int32, Int64, Bool, Decimal, Double, DateTime, Binary }

    /// <summary>A T-SQL type name with its PostgreSQL counterpart.</summary>
    public sealed class TsqlType
    {
        public string PgName;
        public TypeCategory Category;

        public static TsqlType Parse(List<Token> type)
        {
            string name = type[0].Text.ToLowerInvariant();
            var args = type.Count > 1 ? SplitArgs(type) : new List<string>();
            bool max = args.Count == 1 && args[0].Equals("max", StringComparison.OrdinalIgnoreCase);
            string len = args.Count > 0 && !max ? "(" + string.Join(",", args) + ")" : "";
            switch (name)
            {
                case "uniqueidentifier": return new TsqlType { PgName = "uuid", Category = TypeCategory.Guid };
                case "nvarchar": case "varchar": case "sysname":
                    return new TsqlType { PgName = max ? "text" : "varchar" + len, Category = TypeCategory.String };
                case "nchar": case "char":
                    return new TsqlType { PgName = "char" + (len == "" ? "(1)" : len), Category = TypeCategory.String };
                case "ntext": case "text": case "sql_variant":
                    return new TsqlType { PgName = "text", Category = TypeCategory.String };
                case "int": case "integer": return new TsqlType { PgName = "integer", Category = TypeCategory.Int32 };
                case "bigint": return new TsqlType { PgName = "bigint", Category = TypeCategory.Int64 };
                case "smallint": case "tinyint": return new TsqlType { PgName = "smallint", Category = TypeCategory.Int16 };
                case "bit": return new TsqlType { PgName = "boolean", Category = TypeCategory.Bool };
                case "decimal": case "numeric":
                    return new TsqlType { PgName = "numeric" + (len == "" ? "(18,0)" : len), Category = TypeCategory.Decimal };
                case "money": return new TsqlType { PgName = "numeric(19,4)", Category = TypeCategory.Decimal };
                case "smallmoney": return new TsqlType { PgName = "numeric(10,4)", Category = TypeCategory.Decimal };
                case "float": return new TsqlType { PgName = "double precision", Category = TypeCategory.Double };
                case "real": return new TsqlType { PgName = "real", Category = TypeCategory.Double };
                case "datetime": case "datetime2": case "smalldatetime":
                    return new TsqlType { PgName = "timestamp", Category = TypeCategory.DateTime };
                case "date": return new TsqlType { PgName = "date", Category = TypeCategory.DateTime };
                case "varbinary": case "binary": case "image":
                    return new TsqlType { PgName = "bytea", Category = TypeCategory.Binary };
            }
            throw new SqlError(2715, "Column, parameter, or variable: Cannot find data type " + type[0].Text + ".");
        }

        static List<string> SplitArgs(List<Token> type)
        {
            if (!type[1].IsSymbol("(")) return new List<string>();
            return Translator.SplitTopLevel(type.GetRange(2, type.Count - 3), ",")
                .Select(a => string.Concat(a.Select(t => t.Text))).ToList();
        }
    }

    public static class Translator
    {
        static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "NOLOCK", "UPDLOCK", "ROWLOCK", "HOLDLOCK", "READPAST", "XLOCK", "TABLOCK", "TABLOCKX", "PAGLOCK",
            "NOWAIT", "READUNCOMMITTED", "READCOMMITTED", "SERIALIZABLE", "REPEATABLEREAD"
        };

        public static int MatchParen(List<Token> list, int open)
        {
            int depth = 0;
            for (int i = open; i < list.Count; i++)
            {
                if (list[i].IsSymbol("(")) depth++;
                else if (list[i].IsSymbol(")") && --depth == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax: missing ')'.", 15);
        }

        /// <summary>The index of the first token at the outer level (from start) that matches.</summary>
        public static int FindTopLevel(List<Token> list, int start, Func<Token, bool> match)
        {
            int depth = 0;
            for (int i = start; i < list.Count; i++)
            {
                if (depth == 0 && match(list[i])) return i;
                if (list[i].IsSymbol("(")) depth++;
                else if (list[i].IsSymbol(")")) depth--;
            }
            return -1;
        }

        public static List<List<Token>> SplitTopLevel(List<Token> list, string separator)
        {
            var parts = new List<List<Token>> { new List<Token>() };
            int depth = 0;
            foreach (var t in list)
            {
                if (t.IsSymbol("(")) depth++;
                else if (t.IsSymbol(")")) depth--;
                if (depth == 0 && t.IsSymbol(separator)) { parts.Add(new List<Token>()); continue; }
                parts[parts.Count - 1].Add(t);
            }
            return parts;
        }

        static Token Raw(string text) => new Token(TokenKind.Word, text);

        /// <summary>
        /// PostgreSQL text of one statement. variable maps a @name to its parameter reference.
        /// </summary>
        public static string Translate(List<Token> statement, Func<string, string> variable)
        {
            var list = new List<Token>(statement);
            RemoveHints(list);
            RewriteConvert(list);
            RewriteDatePart(list);
            RewriteCastTypes(list);
            RewriteApply(list);
            RewriteTop(list);
            RewriteOrderByNulls(list);
            RewriteSelectInto(list);
            RewriteOutput(list);
            RewriteUpdateFrom(list);
            RewriteLikeClasses(list);
            if (list[0].Is("CREATE") && list.Count > 1 && list[1].Is("TABLE")) RewriteCreateTable(list);
            return Emit(list, variable);
        }

        /// <summary>
        /// Table hints are dropped; an UPDLOCK or XLOCK hint on a table of a SELECT locks that
        /// table's rows until the transaction ends: the query gets FOR UPDATE OF the alias or name
        /// that stands before the hint.
        /// </summary>
        static void RemoveHints(List<Token> list)
        {
            for (int i = 0; i + 2 < list.Count; i++)
                if (list[i].Is("WITH") && list[i + 1].IsSymbol("(") && list[i + 2].Kind == TokenKind.Word && Hints.Contains(list[i + 2].Text))
                {
                    int close = MatchParen(list, i + 1);
                    bool locks = list.GetRange(i + 2, close - i - 2).Any(t => t.Is("UPDLOCK") || t.Is("XLOCK"));
                    list.RemoveRange(i, close - i + 1);
                    if (locks && list[StartOfQuery(list, i)].Is("SELECT"))
                        list.InsertRange(EndOfQuery(list, i), new[] { Raw("FOR"), Raw("UPDATE"), Raw("OF"), list[i - 1] });
                    i--;
                }
        }

        /// <summary>
        /// LIKE with a literal pattern that holds a [...] character class becomes SIMILAR TO, which
        /// has such classes; outside a class the characters SIMILAR TO reads as operators are escaped.
        /// As in SQL Server, trailing blanks of the matched value do not count: a column it names is
        /// wrapped in rtrim.
        /// </summary>
        static void RewriteLikeClasses(List<Token> list)
        {
            for (int i = 0; i + 1 < list.Count; i++)
                if (list[i].Is("LIKE") && list[i + 1].Kind == TokenKind.String && list[i + 1].Text.Contains('['))
                {
                    var pattern = new StringBuilder();
                    bool inClass = false;
                    foreach (char c in list[i + 1].Text)
                    {
                        if (c == '[') inClass = true;
                        else if (c == ']') inClass = false;
                        else if (!inClass && "|*+?{}()\\".IndexOf(c) >= 0) pattern.Append('\\');
                        pattern.Append(c);
                    }
                    list[i] = Raw("SIMILAR TO");
                    list[i + 1] = new Token(TokenKind.String, pattern.ToString());
                    int end = list[i - 1].Is("NOT") ? i - 1 : i, start = end - 1;
                    if (!list[start].IsName) continue;
                    while (start >= 2 && list[start - 1].IsSymbol(".") && list[start - 2].IsName) start -= 2;
                    list.Insert(end, new Token(TokenKind.Symbol, ")"));
                    list.InsertRange(start, new[] { Raw("rtrim"), new Token(TokenKind.Symbol, "(") });
                    i += 3;
                }
        }

        /// <summary>The first token of the query (or statement) that holds index at.</summary>
        static int StartOfQuery(List<Token> list, int at)
        {
            int depth = 0;
            for (; at > 0; at--)
            {
                if (list[at - 1].IsSymbol(")")) depth++;
                else if (list[at - 1].IsSymbol("(") && depth-- == 0) break;
            }
            return at;
        }

        /// <summary>The end of the query that holds index at: the ')' closing its level, a set operator or the end.</summary>
        static int EndOfQuery(List<Token> list, int at)
        {
            int depth = 0;
            for (; at < list.Count; at++)
            {
                if (list[at].IsSymbol("(")) depth++;
                else if (list[at].IsSymbol(")") && depth-- == 0) break;
                else if (depth == 0 && (list[at].Is("UNION") || list[at].Is("EXCEPT") || list[at].Is("INTERSECT"))) break;
            }
            return at;
        }

        /// <summary>CONVERT(type, expr) -> CAST(expr AS type); TRY_CONVERT(int, expr) -> try_int(expr).</summary>
        static void RewriteConvert(List<Token> list)
        {
            for (int i = 0; i + 1 < list.Count; i++)
            {
                bool tryConvert = list[i].Is("TRY_CONVERT");
                if (!(list[i].Is("CONVERT") || tryConvert) || !list[i + 1].IsSymbol("(")) continue;
                int close = MatchParen(list, i + 1);
                var args = SplitTopLevel(list.GetRange(i + 2, close - i - 2), ",");
                if (args.Count != 2)
                    throw new SqlError(8116, "CONVERT with a style is not supported by the stand-in.");
                var type = TsqlType.Parse(args[0]);
                var replacement = new List<Token>();
                if (tryConvert)
                {
                    if (type.Category != TypeCategory.Int32)
                        throw new SqlError(8116, "TRY_CONVERT to " + args[0][0].Text + " is not supported by the stand-in.");
                    replacement.Add(Raw("try_int"));
                    replacement.Add(new Token(TokenKind.Symbol, "("));
                    replacement.AddRange(args[1]);
                    replacement.Add(new Token(TokenKind.Symbol, ")"));
                }
                else
                {
                    replacement.Add(Raw("CAST"));
                    replacement.Add(new Token(TokenKind.Symbol, "("));
                    replacement.AddRange(args[1]);
                    replacement.Add(Raw("AS " + type.PgName));
                    replacement.Add(new Token(TokenKind.Symbol, ")"));
                }
                list.RemoveRange(i, close - i + 1);
                list.InsertRange(i, replacement);
            }
        }

        /// <summary>DATEDIFF(day, a, b) -> datediff('day', a, b): the date part becomes text.</summary>
        static void RewriteDatePart(List<Token> list)
        {
            for (int i = 0; i + 2 < list.Count; i++)
                if (list[i].Is("DATEDIFF") && list[i + 1].IsSymbol("(") && list[i + 2].Kind == TokenKind.Word)
                    list[i + 2] = new Token(TokenKind.String, list[i + 2].Text.ToLowerInvariant());
        }

        /// <summary>CAST(expr AS T-SQL type) -> CAST(expr AS PostgreSQL type).</summary>
        static void RewriteCastTypes(List<Token> list)
        {
            for (int i = 0; i + 1 < list.Count; i++)
            {
                if (!list[i].Is("CAST") || !list[i + 1].IsSymbol("(")) continue;
                int close = MatchParen(list, i + 1);
                int depth = 0, asAt = -1;
                for (int j = i + 2; j < close; j++)
                {
                    if (list[j].IsSymbol("(")) depth++;
                    else if (list[j].IsSymbol(")")) depth--;
                    else if (depth == 0 && list[j].Is("AS")) asAt = j;
                }
                if (asAt < 0 || asAt + 1 >= close) continue;
                var type = TsqlType.Parse(list.GetRange(asAt + 1, close - asAt - 1));
                list.RemoveRange(asAt + 1, close - asAt - 1);
                list.Insert(asAt + 1, Raw(type.PgName));
            }
        }

        /// <summary>OUTER APPLY (q) a -> LEFT JOIN LATERAL (q) a ON TRUE; CROSS APPLY -> CROSS JOIN LATERAL.</summary>
        static void RewriteApply(List<Token> list)
        {
            for (int i = 0; i + 1 < list.Count; i++)
            {
                bool outer = list[i].Is("OUTER");
                if (!(outer || list[i].Is("CROSS")) || !list[i + 1].Is("APPLY")) continue;
                list[i] = Raw(outer ? "LEFT JOIN LATERAL" : "CROSS JOIN LATERAL");
                list.RemoveAt(i + 1);
                if (!outer) continue;
                int j = i + 1;
                if (list[j].IsSymbol("(")) j = MatchParen(list, j) + 1;
                else while (j + 1 < list.Count && list[j + 1].IsSymbol(".")) j += 2;
                if (j < list.Count && list[j].Is("AS")) j++;
                list.Insert(j + 1, Raw("ON TRUE"));
            }
        }

        /// <summary>SELECT TOP n ... -> SELECT ... LIMIT n at the end of that query.</summary>
        static void RewriteTop(List<Token> list)
        {
            for (int i = 0; i + 2 < list.Count; i++)
            {
                if (!list[i].Is("SELECT")) continue;
                int at = i + 1;
                if (list[at].Is("DISTINCT")) at++;
                if (!list[at].Is("TOP")) continue;
                List<Token> count;
                if (list[at + 1].IsSymbol("("))
                {
                    int close = MatchParen(list, at + 1);
                    count = list.GetRange(at + 1, close - at);
                    list.RemoveRange(at, close - at + 1);
                }
                else
                {
                    count = new List<Token> { list[at + 1] };
                    list.RemoveRange(at, 2);
                }
                int stop = EndOfQuery(list, at);
                list.Insert(stop, Raw("LIMIT"));
                list.InsertRange(stop + 1, count);
            }
        }

        /// <summary>
        /// SQL Server sorts NULL as the lowest value: each ORDER BY item gets NULLS FIRST, or
        /// NULLS LAST after DESC. The clause ends at its level's ')', at LIMIT or OFFSET or at a set
        /// operator.
        /// </summary>
        static void RewriteOrderByNulls(List<Token> list)
        {
            for (int i = 0; i + 1 < list.Count; i++)
            {
                if (!list[i].Is("ORDER") || !list[i + 1].Is("BY")) continue;
                int depth = 0;
                for (int j = i + 2; ; j++)
                {
                    bool end = j == list.Count || depth == 0 && (list[j].IsSymbol(")") || list[j].IsSymbol(";") ||
                        new[] { "LIMIT", "OFFSET", "UNION", "EXCEPT", "INTERSECT", "FOR", "OPTION" }.Any(list[j].Is));
                    if (end || depth == 0 && list[j].IsSymbol(","))
                    {
                        list.Insert(j, Raw(list[j - 1].Is("DESC") ? "NULLS LAST" : "NULLS FIRST"));
                        if (end) break;
                        j++;
                    }
                    else if (list[j].IsSymbol("(")) depth++;
                    else if (list[j].IsSymbol(")")) depth--;
                }
            }
        }

        /// <summary>SELECT ... INTO #t -> SELECT ... INTO TEMP "#t".</summary>
        static void RewriteSelectInto(List<Token> list)
        {
            if (!list[0].Is("SELECT")) return;
            int into = FindTopLevel(list, 0, t => t.Is("INTO"));
            if (into >= 0 && into + 1 < list.Count && list[into + 1].Text.StartsWith("#"))
                list.Insert(into + 1, Raw("TEMP"));
        }

        /// <summary>OUTPUT INSERTED.x, ... -> RETURNING x, ... at the end of the statement.</summary>
        static void RewriteOutput(List<Token> list)
        {
            int output = FindTopLevel(list, 0, t => t.Is("OUTPUT"));
            if (output < 0) return;
            int end = FindTopLevel(list, output + 1, t => t.Is("VALUES") || t.Is("SELECT") || t.Is("DEFAULT") || t.Is("FROM") || t.Is("WHERE"));
            if (end < 0) end = list.Count;
            var items = list.GetRange(output + 1, end - output - 1);
            list.RemoveRange(output, end - output);
            for (int i = items.Count - 2; i >= 0; i--)
                if ((items[i].Is("INSERTED") || items[i].Is("DELETED")) && items[i + 1].IsSymbol("."))
                    items.RemoveRange(i, 2);
            list.Add(Raw("RETURNING"));
            list.AddRange(items);
        }

        /// <summary>
        /// UPDATE t SET ... FROM ... t ... WHERE ...: in T-SQL the FROM names the updated table
        /// again (by name or alias) and everything is evaluated over that FROM. PostgreSQL would
        /// see a second instance, so the FROM and WHERE become a subquery that yields the row
        /// identity and the new values: UPDATE t SET c = u.c1 FROM (SELECT r.ctid, expr AS c1
        /// FROM ... WHERE ...) u WHERE t.ctid = u.ctid.
        /// </summary>
        static void RewriteUpdateFrom(List<Token> list)
        {
            if (!list[0].Is("UPDATE")) return;
            int set = FindTopLevel(list, 1, t => t.Is("SET"));
            int from = set < 0 ? -1 : FindTopLevel(list, set + 1, t => t.Is("FROM"));
            if (from < 0) return;
            int end = FindTopLevel(list, from + 1, t => t.Is("RETURNING"));
            if (end < 0) end = list.Count;
            int where = FindTopLevel(list, from + 1, t => t.Is("WHERE"));
            var match = FindFromItem(list, from + 1, where < 0 || where > end ? end : where, list.GetRange(1, set - 1));
            if (match == null) return;
            var (table, reference) = match.Value;
            var output = new List<Token> { list[0] };
            output.AddRange(table);
            output.Add(Raw("AS __target SET"));
            var query = new List<Token> { Raw("(SELECT") };
            query.AddRange(reference);
            query.Add(Raw(". ctid AS __ctid"));
            var assignments = SplitTopLevel(list.GetRange(set + 1, from - set - 1), ",");
            for (int i = 0; i < assignments.Count; i++)
            {
                var a = assignments[i];
                int eq = FindTopLevel(a, 0, t => t.IsSymbol("="));
                if (i > 0) output.Add(new Token(TokenKind.Symbol, ","));
                output.Add(a[eq - 1]);
                output.Add(Raw("= __source.__v" + i));
                query.Add(new Token(TokenKind.Symbol, ","));
                query.AddRange(a.GetRange(eq + 1, a.Count - eq - 1));
                query.Add(Raw("AS __v" + i));
            }
            query.AddRange(list.GetRange(from, end - from));
            query.Add(Raw(") AS __source"));
            output.Add(Raw("FROM"));
            output.AddRange(query);
            output.Add(Raw("WHERE __target.ctid = __source.__ctid"));
            output.AddRange(list.GetRange(end, list.Count - end));
            list.Clear();
            list.AddRange(output);
        }

        static string Key(IEnumerable<Token> name) =>
            string.Join(".", name.Where(t => t.IsName).Select(t => t.Text.ToLowerInvariant()));

        /// <summary>The table and reference name of the FROM item that the UPDATE target names.</summary>
        static (List<Token>, List<Token>)? FindFromItem(List<Token> list, int start, int end, List<Token> target)
        {
            string wanted = Key(target);
            for (int i = start; i < end; i++)
            {
                if (!list[i].IsName || (i > start && (list[i - 1].IsSymbol(".") || list[i - 1].Is("AS")))) continue;
                if (i > start && !(list[i - 1].Is("JOIN") || list[i - 1].IsSymbol(","))) continue;
                int j = i;
                while (j + 2 < end && list[j + 1].IsSymbol(".") && list[j + 2].IsName) j += 2;
                var table = list.GetRange(i, j - i + 1);
                int k = j + 1;
                if (k < end && list[k].Is("AS")) k++;
                bool aliased = k < end && list[k].IsName && !IsClauseWord(list[k]);
                var reference = aliased ? new List<Token> { list[k] } : table;
                string tableKey = Key(table), lastPart = table[table.Count - 1].Text.ToLowerInvariant();
                if (aliased ? Key(reference) == wanted : (tableKey == wanted || (target.Count == 1 && lastPart == wanted)))
                    return (table, reference);
            }
            return null;
        }

        static bool IsClauseWord(Token t) =>
            new[] { "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "JOIN", "ON", "WHERE", "GROUP", "ORDER", "UNION" }
                .Any(t.Is) || t.Text.StartsWith("LEFT JOIN") || t.Text.StartsWith("CROSS JOIN");

        /// <summary>Column types to PostgreSQL; IDENTITY(s, i) -> GENERATED BY DEFAULT AS IDENTITY.</summary>
        static void RewriteCreateTable(List<Token> list)
        {
            int open = FindTopLevel(list, 2, t => t.IsSymbol("("));
            int close = MatchParen(list, open);
            var defs = SplitTopLevel(list.GetRange(open + 1, close - open - 1), ",");
            var output = new List<Token>();
            foreach (var def in defs)
            {
                if (output.Count > 0) output.Add(new Token(TokenKind.Symbol, ","));
                bool column = def[0].Kind == TokenKind.Quoted ||
                    !new[] { "CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX" }.Any(def[0].Is);
                int rest = 1;
                if (column)
                {
                    output.Add(def[0]);
                    int typeEnd = def.Count > 2 && def[2].IsSymbol("(") ? MatchParen(def, 2) + 1 : 2;
                    output.Add(Raw(TsqlType.Parse(def.GetRange(1, typeEnd - 1)).PgName));
                    rest = typeEnd;
                }
                else output.Add(def[0]);
                for (int i = rest; i < def.Count; i++)
                {
                    if (def[i].Is("CLUSTERED") || def[i].Is("NONCLUSTERED") || def[i].Is("ASC")) continue;
                    if (def[i].Is("IDENTITY"))
                    {
                        if (i + 1 < def.Count && def[i + 1].IsSymbol("(")) i = MatchParen(def, i + 1);
                        output.Add(Raw("GENERATED BY DEFAULT AS IDENTITY"));
                        continue;
                    }
                    output.Add(def[i]);
                }
            }
            // Anything after the column list (ON [PRIMARY] and the like) is storage detail.
            var head = list.GetRange(0, open + 1);
            list.Clear();
            list.AddRange(head);
            list.AddRange(output);
            list.Add(new Token(TokenKind.Symbol, ")"));
        }

        public static string Emit(List<Token> list, Func<string, string> variable)
        {
            var sb = new StringBuilder();
            foreach (var t in list)
            {
                if (sb.Length > 0) sb.Append(' ');
                switch (t.Kind)
                {
                    case TokenKind.Quoted:
                        sb.Append('"').Append(t.Text.ToLowerInvariant().Replace("\"", "\"\"")).Append('"');
                        break;
                    case TokenKind.String:
                        sb.Append('\'').Append(t.Text.Replace("'", "''")).Append('\'');
                        break;
                    case TokenKind.Variable:
                        sb.Append(variable(t.Text));
                        break;
                    case TokenKind.Word when t.Text.StartsWith("@@"):
                        sb.Append(variable(t.Text));
                        break;
                    case TokenKind.Word when t.Text.StartsWith("#"):
                        sb.Append('"').Append(t.Text.ToLowerInvariant()).Append('"');
                        break;
                    default:
                        sb.Append(t.Text);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
