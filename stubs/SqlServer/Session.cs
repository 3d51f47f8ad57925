// Part of the SQL Server stand-in (stubs/SqlServer): one client session. It runs T-SQL batches,
// stored procedures and sp_executesql on its own PostgreSQL connection: control flow and
// variables here, every statement translated and executed by PostgreSQL.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn
{
    public sealed class Variable
    {
        public string Name;
        public TsqlType Type;
        public object Value = DBNull.Value;
    }

    sealed class Frame
    {
        public readonly Dictionary<string, Variable> Vars = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> TempTables = new List<string>();
        public long RowCount;
        public string Procedure = "";
    }

    sealed class ReturnSignal : Exception { }

    public sealed class Session : IDisposable
    {
        /// <summary>Stored procedures by name, shared by all sessions.</summary>
        public static readonly ConcurrentDictionary<string, CreateProcStmt> Procedures =
            new ConcurrentDictionary<string, CreateProcStmt>(StringComparer.OrdinalIgnoreCase);

        readonly NpgsqlConnection pg;
        Response response;
        int savepoint;
        string lastError;

        public bool InTransaction { get; private set; }

        public Session(string connectionString)
        {
            pg = new NpgsqlConnection(connectionString);
            pg.Open();
        }

        public void Dispose() => pg.Dispose();

        // ---- entry points -------------------------------------------------------------------

        public void RunBatch(string sql, Response r)
        {
            Run(r, new Frame(), () => Parser.Parse(sql), false);
        }

        /// <summary>Runs a batch of Database/*.sql; the error message, or null.</summary>
        public string RunBatchForSetup(string sql, Response r)
        {
            lastError = null;
            RunBatch(sql, r);
            return lastError;
        }

        public void RunProcedure(string name, List<RpcParam> args, Response r)
        {
            if (!Procedures.TryGetValue(name, out var proc))
            {
                r.Error(2812, 16, "Could not find stored procedure '" + name + "'.");
                r.Finish(true);
                return;
            }
            var frame = new Frame { Procedure = proc.Name };
            Run(r, frame, () =>
            {
                // Arguments are matched only by name, so an unnamed (positional) RPC argument,
                // which SQL Server binds by position, fails here with error 8145.
                foreach (var a in args)
                    if (!proc.Params.Any(p => p.Name.Equals(a.Name, StringComparison.OrdinalIgnoreCase)))
                        throw new SqlError(8145, a.Name + " is not a parameter for procedure " + proc.Name + ".");
                foreach (var p in proc.Params)
                {
                    var v = Declare(frame, p.Name, p.Type);
                    var arg = args.FirstOrDefault(a => a.Name.Equals(p.Name, StringComparison.OrdinalIgnoreCase));
                    if (arg != null) v.Value = Values.Convert(arg.Value, v.Type.Category);
                    else if (p.Init != null) v.Value = Values.Convert(Scalar(p.Init, frame), v.Type.Category);
                    else throw new SqlError(201, "Procedure or function '" + proc.Name + "' expects parameter '" + p.Name + "', which was not supplied.");
                }
                return proc.Body;
            }, true);
        }

        public void RunExecuteSql(string sql, string declarations, List<RpcParam> args, Response r)
        {
            var frame = new Frame();
            Run(r, frame, () =>
            {
                if (!string.IsNullOrWhiteSpace(declarations))
                    foreach (var part in Translator.SplitTopLevel(Lexer.Tokenize(declarations), ","))
                    {
                        // OUTPUT and OUT are dropped from the declared type and nothing is sent
                        // back, whereas SQL Server returns each output parameter's final value to
                        // the client; procedure parameters in RunProcedure likewise return none.
                        var type = part.Skip(1).Where(t => !t.Is("OUTPUT") && !t.Is("OUT")).ToList();
                        var v = Declare(frame, part[0].Text, type);
                        var arg = args.FirstOrDefault(a => a.Name.Equals(part[0].Text, StringComparison.OrdinalIgnoreCase));
                        if (arg == null)
                            throw new SqlError(8178, "The parameterized query '(" + declarations + ")" + sql +
                                "' expects the parameter '" + part[0].Text + "', which was not supplied.");
                        v.Value = Values.Convert(arg.Value, v.Type.Category);
                    }
                return Parser.Parse(sql);
            }, true);
        }

        void Run(Response r, Frame frame, Func<List<Stmt>> prepare, bool rpc)
        {
            response = r;
            r.InProc = rpc;
            try
            {
                ExecuteAll(prepare(), frame);
            }
            catch (ReturnSignal) { }
            catch (SqlError e) { lastError = e.Message; r.Error(e.Number, e.Class, e.Message, frame.Procedure); }
            catch (PostgresException e) { lastError = e.MessageText; r.Error(ErrorNumber(e), 16, e.MessageText, frame.Procedure); }
            catch (Exception e) when (!(e is System.IO.IOException))
            {
                lastError = e.ToString();
                Console.Error.WriteLine("stand-in: " + e);
                r.Error(50000, 16, "The stand-in failed: " + e.Message, frame.Procedure);
            }
            finally
            {
                DropTempTables(frame);
            }
            r.Finish(rpc);
        }

        // ---- transactions -------------------------------------------------------------------

        public void Begin() { Exec("BEGIN"); InTransaction = true; }

        public void Commit() { Exec("COMMIT"); InTransaction = false; }

        public void Rollback() { Exec("ROLLBACK"); InTransaction = false; }

        /// <summary>A pooled connection was reset by the client: no session state survives.</summary>
        public void Reset()
        {
            if (InTransaction) Rollback();
            Exec("DISCARD TEMP");
        }

        void Exec(string sql)
        {
            using var cmd = new NpgsqlCommand(sql, pg);
            cmd.ExecuteNonQuery();
        }

        // ---- statements ---------------------------------------------------------------------

        void ExecuteAll(IEnumerable<Stmt> statements, Frame frame)
        {
            foreach (var s in statements) Execute(s, frame);
        }

        void Execute(Stmt stmt, Frame frame)
        {
            switch (stmt)
            {
                case BlockStmt b:
                    ExecuteAll(b.Body, frame);
                    break;
                case IfStmt i:
                    if (Condition(i.Condition, frame)) Execute(i.Then, frame);
                    else if (i.Else != null) Execute(i.Else, frame);
                    break;
                case DeclareStmt d:
                    foreach (var v in d.Vars)
                    {
                        var variable = Declare(frame, v.Name, v.Type);
                        if (v.Init != null) variable.Value = Values.Convert(Scalar(v.Init, frame), variable.Type.Category);
                    }
                    break;
                case SetStmt s:
                    {
                        var variable = Lookup(frame, s.Var);
                        variable.Value = Values.Convert(Scalar(s.Expr, frame), variable.Type.Category);
                        break;
                    }
                case SelectAssignStmt sa:
                    SelectAssign(sa, frame);
                    break;
                case RaiserrorStmt re:
                    Raiserror(re, frame);
                    break;
                case ReturnStmt _:
                    throw new ReturnSignal();
                case NoOpStmt _:
                    break;
                case CreateProcStmt cp:
                    // Procedures are kept only in the static in-memory dictionary, shared by every
                    // session of this process, and an existing name is replaced, whereas SQL
                    // Server's CREATE PROCEDURE fails when the procedure already exists.
                    Procedures[cp.Name] = cp;
                    break;
                case CreateFunctionStmt cf:
                    CreateFunction(cf);
                    break;
                case SqlStmt sql:
                    RunSql(sql.Tokens, frame, true);
                    break;
            }
        }

        Variable Declare(Frame frame, string name, List<Token> type)
        {
            if (frame.Vars.ContainsKey(name))
                throw new SqlError(134, "The variable name '" + name + "' has already been declared. Variable names must be unique within a query batch or stored procedure.", 15);
            var v = new Variable { Name = name, Type = TsqlType.Parse(type) };
            frame.Vars[name] = v;
            return v;
        }

        static Variable Lookup(Frame frame, string name)
        {
            if (!frame.Vars.TryGetValue(name, out var v))
                throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".", 15);
            return v;
        }

        static List<Token> Tokens(string sql) => Lexer.Tokenize(sql);

        bool Condition(List<Token> condition, Frame frame)
        {
            var query = Tokens("SELECT CASE WHEN");
            query.AddRange(condition);
            query.AddRange(Tokens("THEN 1 ELSE 0 END"));
            return Convert.ToInt32(Query(query, frame).Rows.FirstOrDefault()?[0] ?? 0) == 1;
        }

        object Scalar(List<Token> expression, Frame frame)
        {
            var query = Tokens("SELECT");
            query.AddRange(expression);
            return Query(query, frame).Rows.FirstOrDefault()?[0] ?? DBNull.Value;
        }

        void SelectAssign(SelectAssignStmt sa, Frame frame)
        {
            var query = Tokens("SELECT");
            query.AddRange(sa.Top);
            for (int i = 0; i < sa.Exprs.Count; i++)
            {
                if (i > 0) query.Add(new Token(TokenKind.Symbol, ","));
                query.AddRange(sa.Exprs[i]);
            }
            query.AddRange(sa.Rest);
            var result = Query(query, frame);
            frame.RowCount = result.Rows.Count;
            if (result.Rows.Count == 0) return;
            var last = result.Rows[result.Rows.Count - 1];
            for (int i = 0; i < sa.Vars.Count; i++)
            {
                var v = Lookup(frame, sa.Vars[i]);
                v.Value = Values.Convert(last[i], v.Type.Category);
            }
        }

        void Raiserror(RaiserrorStmt re, Frame frame)
        {
            var values = re.Args.Select(a => Scalar(a, frame)).ToList();
            // A numeric first argument is used as the message text itself, whereas SQL Server
            // takes it as a message number to look up in sys.messages.
            string message = Convert.ToString(values[0], CultureInfo.InvariantCulture);
            int next = 3;
            // Flags and width are matched but dropped, so %5d gives the bare value, while SQL
            // Server pads it as printf does; a placeholder with a precision such as %.3s does not
            // match and stays in the text.
            message = Regex.Replace(message, "%[-+ 0#]*\\d*[sdiu]", m => next < values.Count ? Convert.ToString(values[next++], CultureInfo.InvariantCulture) : m.Value);
            byte severity = values.Count > 1 ? Convert.ToByte(values[1]) : (byte)16;
            response.Error(50000, severity, message, frame.Procedure);
            response.Done(0, null);
        }

        /// <summary>
        /// A scalar function becomes a PostgreSQL SQL function, so that statements can call it
        /// row by row: its body must be one RETURN of an expression of its parameters.
        /// </summary>
        void CreateFunction(CreateFunctionStmt cf)
        {
            var body = cf.Body.Count == 1 && cf.Body[0] is BlockStmt b ? b.Body : cf.Body;
            // Only a body of exactly one RETURN of an expression is accepted, optionally wrapped
            // in BEGIN...END; SQL Server scalar functions may also declare variables and run other
            // statements before returning.
            if (body.Count != 1 || !(body[0] is ReturnStmt ret) || ret.Expr == null)
                throw new SqlError(50000, "The stand-in runs scalar functions whose body is one RETURN of an expression.");
            var names = cf.Params.Select(p => p.Name).ToList();
            var query = Tokens("SELECT");
            query.AddRange(ret.Expr);
            string select = Translator.Translate(query, name =>
            {
                int i = names.FindIndex(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (i < 0) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".", 15);
                return "$" + (i + 1);
            });
            string signature = string.Join(", ", cf.Params.Select(p => TsqlType.Parse(p.Type).PgName));
            string name = Translator.Emit(cf.Name, v => v);
            Exec("CREATE FUNCTION " + name + "(" + signature + ") RETURNS " + TsqlType.Parse(cf.ReturnType).PgName +
                 " LANGUAGE sql STABLE AS $function$ " + select + " $function$");
        }

        // ---- running SQL in PostgreSQL --------------------------------------------------------

        sealed class QueryResult
        {
            public List<Column> Columns;
            public List<object[]> Rows = new List<object[]>();
            public long Affected;
        }

        QueryResult Query(List<Token> tokens, Frame frame) => RunSql(tokens, frame, false);

        /// <summary>
        /// Translates and runs one statement. With send, its rows (or its row count) go to the
        /// client. Inside a client transaction the statement runs under a savepoint, so that a
        /// failing statement leaves the transaction usable, as in SQL Server.
        /// </summary>
        QueryResult RunSql(List<Token> tokens, Frame frame, bool send)
        {
            var parameters = new List<Variable>();
            string sql = Translator.Translate(tokens, name =>
            {
                if (name.Equals("@@ROWCOUNT", StringComparison.OrdinalIgnoreCase)) return frame.RowCount.ToString(CultureInfo.InvariantCulture);
                var v = Lookup(frame, name);
                int index = parameters.IndexOf(v);
                if (index < 0) { parameters.Add(v); index = parameters.Count - 1; }
                return "$" + (index + 1);
            });
            var asText = new HashSet<int>();
            while (true)
            {
                string sp = InTransaction ? "sp" + (++savepoint) : null;
                if (sp != null) Exec("SAVEPOINT " + sp);
                try
                {
                    var result = Execute(sql, parameters, asText);
                    if (sp != null) Exec("RELEASE SAVEPOINT " + sp);
                    frame.RowCount = result.Columns != null ? result.Rows.Count : result.Affected;
                    TrackTempTable(tokens, frame);
                    if (send) Send(tokens, result);
                    return result;
                }
                catch (PostgresException e) when (sp != null || e.SqlState == "42P18")
                {
                    if (sp != null) Exec("ROLLBACK TO SAVEPOINT " + sp);
                    // A string parameter whose type PostgreSQL cannot infer (for example in
                    // "@p IS NULL") is sent again as text.
                    var m = Regex.Match(e.MessageText, @"parameter \$(\d+)");
                    if (e.SqlState == "42P18" && m.Success && asText.Add(int.Parse(m.Groups[1].Value) - 1)) continue;
                    throw;
                }
            }
        }

        QueryResult Execute(string sql, List<Variable> parameters, HashSet<int> asText)
        {
            using var cmd = new NpgsqlCommand(sql, pg);
            for (int i = 0; i < parameters.Count; i++)
                cmd.Parameters.Add(Values.Parameter(parameters[i], asText.Contains(i)));
            using var reader = cmd.ExecuteReader();
            var result = new QueryResult();
            if (reader.FieldCount > 0)
            {
                result.Columns = Enumerable.Range(0, reader.FieldCount)
                    .Select(i => new Column { Name = reader.GetName(i), ClrType = reader.GetFieldType(i) }).ToList();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    result.Rows.Add(row);
                }
            }
            reader.Close();
            result.Affected = reader.RecordsAffected;
            return result;
        }

        void Send(List<Token> tokens, QueryResult result)
        {
            if (result.Columns != null)
            {
                response.ResultSet(result.Columns, result.Rows);
                return;
            }
            ushort command = tokens[0].Is("INSERT") ? Response.CmdInsert : tokens[0].Is("UPDATE") ? Response.CmdUpdate :
                tokens[0].Is("DELETE") ? Response.CmdDelete : (ushort)0;
            response.Done(command == 0 && tokens[0].Is("SELECT") ? Response.CmdSelect : command,
                command != 0 || tokens[0].Is("SELECT") ? result.Affected : (long?)null);
        }

        /// <summary>Temporary tables made in a procedure or sp_executesql are dropped at its end.</summary>
        static void TrackTempTable(List<Token> tokens, Frame frame)
        {
            int i = tokens.FindIndex(t => t.Is("INTO") || t.Is("TABLE"));
            if (i >= 0 && i + 1 < tokens.Count && tokens[i + 1].Text.StartsWith("#") && (tokens[0].Is("SELECT") || tokens[0].Is("CREATE")))
                frame.TempTables.Add(tokens[i + 1].Text.ToLowerInvariant());
        }

        void DropTempTables(Frame frame)
        {
            if (frame.TempTables.Count == 0 || response == null || !response.InProc) return;
            foreach (var t in frame.TempTables)
                Exec("DROP TABLE IF EXISTS \"" + t.Replace("\"", "\"\"") + "\"");
            frame.TempTables.Clear();
        }

        static int ErrorNumber(PostgresException e) => e.SqlState switch
        {
            "23505" => 2627,
            "23503" => 547,
            "23502" => 515,
            "42P01" => 208,
            "42703" => 207,
            "22P02" => 245,
            "22003" => 8115,
            _ => 50000
        };
    }

    public sealed class RpcParam
    {
        public string Name;
        public object Value;
    }

    /// <summary>Conversions between wire values, variables and PostgreSQL parameters.</summary>
    public static class Values
    {
        public static object Convert(object value, TypeCategory category)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            var inv = CultureInfo.InvariantCulture;
            try
            {
                switch (category)
                {
                    case TypeCategory.String:
                        // A datetime becomes yyyy-MM-dd HH:mm:ss.fff here, whereas SQL Server's
                        // implicit conversion of a datetime to a string uses its default style, of
                        // the form 'Jan  1 2000 12:00AM'.
                        return value is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss.fff", inv)
                            : value is bool b ? (b ? "1" : "0") : System.Convert.ToString(value, inv);
                    case TypeCategory.Guid:
                        return value is Guid g ? g : Guid.Parse(value.ToString().Trim());
                    case TypeCategory.Int16: return System.Convert.ToInt16(Numeric(value), inv);
                    case TypeCategory.Int32: return System.Convert.ToInt32(Numeric(value), inv);
                    case TypeCategory.Int64: return System.Convert.ToInt64(Numeric(value), inv);
                    case TypeCategory.Bool:
                        // Any string other than 1 or true gives false here, so 'abc' becomes
                        // false, whereas SQL Server raises a conversion error for it.
                        return value is string s ? s.Trim() == "1" || s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase)
                            : System.Convert.ToBoolean(value, inv);
                    case TypeCategory.Decimal: return System.Convert.ToDecimal(value, inv);
                    case TypeCategory.Double: return System.Convert.ToDouble(value, inv);
                    case TypeCategory.DateTime:
                        return value is DateTime dt ? dt : DateTime.Parse(value.ToString(), inv);
                    case TypeCategory.Binary: return (byte[])value;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                throw new SqlError(245, "Conversion failed when converting the value '" + value + "' to data type " + category + ".");
            }
            return value;
        }

        /// <summary>
        /// Decimals are truncated toward zero as in SQL Server, but a double passes through
        /// unchanged and Convert.ToInt32 rounds it (2.7 gives 3, SQL Server gives 2); a string such
        /// as '2.7' is parsed to 2.7m and rounded to 3 too, where SQL Server rejects it with a
        /// conversion error.
        /// </summary>
        static object Numeric(object value) => value is string s ? decimal.Parse(s.Trim(), CultureInfo.InvariantCulture)
            : value is bool b ? (b ? 1 : 0) : value is decimal d ? Math.Truncate(d) : value;

        public static NpgsqlParameter Parameter(Variable v, bool asText)
        {
            var p = new NpgsqlParameter { Value = v.Value };
            p.NpgsqlDbType = v.Type.Category switch
            {
                TypeCategory.String => asText ? NpgsqlDbType.Text : NpgsqlDbType.Unknown,
                TypeCategory.Guid => NpgsqlDbType.Uuid,
                TypeCategory.Int16 => NpgsqlDbType.Smallint,
                TypeCategory.Int32 => NpgsqlDbType.Integer,
                TypeCategory.Int64 => NpgsqlDbType.Bigint,
                TypeCategory.Bool => NpgsqlDbType.Boolean,
                TypeCategory.Decimal => NpgsqlDbType.Numeric,
                TypeCategory.Double => NpgsqlDbType.Double,
                TypeCategory.DateTime => NpgsqlDbType.Timestamp,
                _ => NpgsqlDbType.Bytea
            };
            return p;
        }
    }
}
