// Part of the SQL Server stand-in (stubs/SqlServer): splits T-SQL tokens into statements and
// control flow (blocks, IF/ELSE, DECLARE, SET, RAISERROR, CREATE PROCEDURE/FUNCTION). Every other
// statement stays a list of tokens that Translator turns into PostgreSQL.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerStandIn
{
    public abstract class Stmt { }

    public sealed class SqlStmt : Stmt { public List<Token> Tokens; }

    public sealed class BlockStmt : Stmt { public List<Stmt> Body = new List<Stmt>(); }

    public sealed class IfStmt : Stmt { public List<Token> Condition; public Stmt Then, Else; }

    public sealed class DeclareStmt : Stmt { public List<VarDecl> Vars = new List<VarDecl>(); }

    public sealed class VarDecl { public string Name; public List<Token> Type; public List<Token> Init; }

    public sealed class SetStmt : Stmt { public string Var; public List<Token> Expr; }

    /// <summary>SELECT @a = x, @b = y [FROM ...]: the expressions and the rest of the query.</summary>
    public sealed class SelectAssignStmt : Stmt
    {
        public List<string> Vars = new List<string>();
        public List<List<Token>> Exprs = new List<List<Token>>();
        public List<Token> Top = new List<Token>();
        public List<Token> Rest = new List<Token>();
    }

    public sealed class ReturnStmt : Stmt { public List<Token> Expr; }

    public sealed class RaiserrorStmt : Stmt { public List<List<Token>> Args; }

    public sealed class NoOpStmt : Stmt { }

    public sealed class CreateProcStmt : Stmt
    {
        public string Name;
        public List<VarDecl> Params = new List<VarDecl>();
        public List<Stmt> Body;
    }

    /// <summary>A scalar function whose body is one RETURN of an expression.</summary>
    public sealed class CreateFunctionStmt : Stmt
    {
        public List<Token> Name;
        public List<VarDecl> Params = new List<VarDecl>();
        public List<Token> ReturnType;
        public List<Stmt> Body;
    }

    public sealed class Parser
    {
        static readonly HashSet<string> StatementStarts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "DECLARE", "SET", "IF", "ELSE", "BEGIN", "END",
            "RETURN", "RAISERROR", "CREATE", "ALTER", "DROP", "TRUNCATE", "WITH"
        };

        readonly List<Token> tokens;
        int pos;

        Parser(List<Token> tokens) { this.tokens = tokens; }

        public static List<Stmt> Parse(string sql) => Parse(Lexer.Tokenize(sql));

        public static List<Stmt> Parse(List<Token> tokens)
        {
            var parser = new Parser(tokens);
            var list = new List<Stmt>();
            while (parser.SkipSemicolons())
                list.Add(parser.ParseStatement());
            return list;
        }

        Token Peek(int ahead = 0) => pos + ahead < tokens.Count ? tokens[pos + ahead] : null;

        bool PeekIs(string word, int ahead = 0) => Peek(ahead)?.Is(word) == true;

        Token Next() => tokens[pos++];

        bool SkipSemicolons()
        {
            while (pos < tokens.Count && tokens[pos].IsSymbol(";")) pos++;
            return pos < tokens.Count;
        }

        void Expect(string word)
        {
            if (!PeekIs(word)) throw Syntax(Peek());
            pos++;
        }

        static SqlError Syntax(Token near) =>
            new SqlError(102, "Incorrect syntax near '" + (near?.ToString() ?? "end of input") + "'.", 15);

        Stmt ParseStatement()
        {
            Token t = Peek();
            if (t.Is("BEGIN"))
            {
                pos++;
                var block = new BlockStmt();
                while (SkipSemicolons() && !PeekIs("END"))
                    block.Body.Add(ParseStatement());
                Expect("END");
                return block;
            }
            if (t.Is("IF"))
            {
                pos++;
                var stmt = new IfStmt { Condition = ReadUntilBoundary(null) };
                SkipSemicolons();
                stmt.Then = ParseStatement();
                SkipSemicolons();
                if (PeekIs("ELSE"))
                {
                    pos++;
                    SkipSemicolons();
                    stmt.Else = ParseStatement();
                }
                return stmt;
            }
            if (t.Is("DECLARE"))
            {
                pos++;
                var stmt = new DeclareStmt();
                do
                {
                    stmt.Vars.Add(ParseVarDecl(false));
                } while (Peek()?.IsSymbol(",") == true && pos++ >= 0);
                return stmt;
            }
            if (t.Is("SET"))
            {
                pos++;
                if (Peek()?.Kind == TokenKind.Variable)
                {
                    string name = Next().Text;
                    if (!Peek().IsSymbol("=")) throw Syntax(Peek());
                    pos++;
                    return new SetStmt { Var = name, Expr = ReadUntilBoundary(null) };
                }
                // Session options such as NOCOUNT are read and dropped, so row counts are still
                // sent after SET NOCOUNT ON. SQL Server leaves them out while that option is on.
                ReadUntilBoundary(null);   // SET NOCOUNT ON and other session options
                return new NoOpStmt();
            }
            if (t.Is("RETURN"))
            {
                pos++;
                var stmt = new ReturnStmt();
                if (Peek() != null && !IsBoundary(Peek())) stmt.Expr = ReadUntilBoundary(null);
                return stmt;
            }
            if (t.Is("RAISERROR"))
            {
                pos++;
                var all = ReadUntilBoundary(null);
                if (all.Count < 2 || !all[0].IsSymbol("(")) throw Syntax(t);
                int close = Translator.MatchParen(all, 0);
                return new RaiserrorStmt { Args = Translator.SplitTopLevel(all.GetRange(1, close - 1), ",") };
            }
            // ALTER is taken as CREATE, and the parsed procedure simply replaces any stored entry
            // of that name. SQL Server rejects CREATE of an existing procedure and ALTER of a
            // missing one.
            if ((t.Is("CREATE") || t.Is("ALTER")) && (PeekIs("PROC", 1) || PeekIs("PROCEDURE", 1)))
                return ParseCreateProc();
            if ((t.Is("CREATE") || t.Is("ALTER")) && PeekIs("FUNCTION", 1))
                return ParseCreateFunction();
            var sql = new SqlStmt { Tokens = ReadSqlStatement() };
            return AsSelectAssign(sql.Tokens) ?? (Stmt)sql;
        }

        VarDecl ParseVarDecl(bool parameter)
        {
            Token name = Next();
            if (name.Kind != TokenKind.Variable) throw Syntax(name);
            if (PeekIs("AS")) pos++;
            var decl = new VarDecl { Name = name.Text, Type = new List<Token> { Next() } };
            if (Peek()?.IsSymbol("(") == true)
            {
                int close = Translator.MatchParen(tokens, pos);
                decl.Type.AddRange(tokens.GetRange(pos, close - pos + 1));
                pos = close + 1;
            }
            if (Peek()?.IsSymbol("=") == true)
            {
                pos++;
                decl.Init = ReadUntilBoundary(",", parameter ? new[] { "AS", "OUTPUT", "OUT", "READONLY" } : null);
            }
            // OUTPUT and OUT are skipped, so output parameter values are never returned. SQL
            // Server sends them back to the caller after the procedure ends.
            if (parameter)
                while (PeekIs("OUTPUT") || PeekIs("OUT") || PeekIs("READONLY")) pos++;
            return decl;
        }

        Stmt ParseCreateProc()
        {
            pos += 2;
            var stmt = new CreateProcStmt { Name = ReadObjectName() };
            bool parens = Peek()?.IsSymbol("(") == true;
            if (parens) pos++;
            while (Peek()?.Kind == TokenKind.Variable)
            {
                stmt.Params.Add(ParseVarDecl(true));
                if (Peek()?.IsSymbol(",") == true) pos++;
            }
            if (parens && Peek()?.IsSymbol(")") == true) pos++;
            Expect("AS");
            stmt.Body = new List<Stmt>();
            while (SkipSemicolons())
                stmt.Body.Add(ParseStatement());
            return stmt;
        }

        Stmt ParseCreateFunction()
        {
            pos += 2;
            var stmt = new CreateFunctionStmt { Name = new List<Token> { Next() } };
            while (Peek()?.IsSymbol(".") == true) { stmt.Name.Add(Next()); stmt.Name.Add(Next()); }
            if (!Peek().IsSymbol("(")) throw Syntax(Peek());
            pos++;
            while (Peek()?.Kind == TokenKind.Variable)
            {
                stmt.Params.Add(ParseVarDecl(true));
                if (Peek()?.IsSymbol(",") == true) pos++;
            }
            if (!Next().IsSymbol(")")) throw Syntax(tokens[pos - 1]);
            Expect("RETURNS");
            stmt.ReturnType = new List<Token> { Next() };
            if (Peek()?.IsSymbol("(") == true)
            {
                int close = Translator.MatchParen(tokens, pos);
                stmt.ReturnType.AddRange(tokens.GetRange(pos, close - pos + 1));
                pos = close + 1;
            }
            Expect("AS");
            stmt.Body = new List<Stmt>();
            while (SkipSemicolons())
                stmt.Body.Add(ParseStatement());
            return stmt;
        }

        /// <summary>The last part of a possibly schema-qualified name.</summary>
        string ReadObjectName()
        {
            // Only the last part is kept, so dbo.p and x.p name the same procedure here. SQL
            // Server keeps them apart by schema.
            string name = Next().Text;
            while (Peek()?.IsSymbol(".") == true)
            {
                pos++;
                name = Next().Text;
            }
            return name;
        }

        bool IsBoundary(Token t)
        {
            if (t.IsSymbol(";")) return true;
            if (t.Kind != TokenKind.Word || !StatementStarts.Contains(t.Text)) return false;
            // WITH starts a statement only as a common table expression (WITH name AS / WITH name (...)).
            if (t.Is("WITH")) return Peek(1)?.IsName == true && (PeekIs("AS", 2) || Peek(2)?.IsSymbol("(") == true);
            return true;
        }

        /// <summary>
        /// Tokens up to the next statement boundary at the outer level (or the stop symbol),
        /// parentheses and CASE ... END kept whole. The boundary itself is not consumed.
        /// </summary>
        List<Token> ReadUntilBoundary(string stopSymbol, string[] stopWords = null)
        {
            var list = new List<Token>();
            int depth = 0, caseDepth = 0;
            while (pos < tokens.Count)
            {
                Token t = tokens[pos];
                if (depth == 0 && caseDepth == 0)
                {
                    if (stopSymbol != null && t.IsSymbol(stopSymbol)) break;
                    if (stopWords != null && stopWords.Any(t.Is)) break;
                    if (t.IsSymbol(")")) break;
                    if (IsBoundary(t) && !(t.Is("SELECT") && list.Count > 0 && IsSetOperator(list[list.Count - 1]))) break;
                }
                if (t.IsSymbol("(")) depth++;
                else if (t.IsSymbol(")")) depth--;
                else if (t.Is("CASE")) caseDepth++;
                else if (t.Is("END") && caseDepth > 0) caseDepth--;
                list.Add(t);
                pos++;
            }
            return list;
        }

        static bool IsSetOperator(Token t) => t.Is("UNION") || t.Is("ALL") || t.Is("EXCEPT") || t.Is("INTERSECT");

        /// <summary>
        /// One SQL statement: up to ';' or the next statement keyword at the outer level. A SELECT
        /// after a set operator, the source of an INSERT, the SET of an UPDATE and the body of a
        /// view or a common table expression belong to the statement.
        /// </summary>
        List<Token> ReadSqlStatement()
        {
            var list = new List<Token> { Next() };
            string first = list[0].Upper;
            bool sourceSeen = false, setSeen = false;
            int depth = 0, caseDepth = 0;
            while (pos < tokens.Count)
            {
                Token t = tokens[pos];
                if (depth == 0 && caseDepth == 0)
                {
                    if (t.IsSymbol(";")) break;
                    if (t.IsSymbol(")")) throw Syntax(t);
                    if (IsBoundary(t))
                    {
                        Token prev = list[list.Count - 1];
                        bool continues =
                            (t.Is("SELECT") && (IsSetOperator(prev) || prev.Is("AS") || prev.IsSymbol(")") && first == "WITH"
                                || (first == "INSERT" && !sourceSeen))) ||
                            (t.Is("SET") && first == "UPDATE" && !setSeen) ||
                            ((t.Is("INSERT") || t.Is("UPDATE") || t.Is("DELETE")) && first == "WITH" && !sourceSeen);
                        if (!continues) break;
                        if (t.Is("SELECT") || t.Is("INSERT") || t.Is("UPDATE") || t.Is("DELETE")) sourceSeen = true;
                        if (t.Is("SET")) setSeen = true;
                    }
                    else if (t.Is("VALUES")) sourceSeen = true;
                }
                if (t.IsSymbol("(")) depth++;
                else if (t.IsSymbol(")")) depth--;
                else if (t.Is("CASE")) caseDepth++;
                else if (t.Is("END") && caseDepth > 0) caseDepth--;
                list.Add(t);
                pos++;
            }
            return list;
        }

        static SelectAssignStmt AsSelectAssign(List<Token> sql)
        {
            if (!sql[0].Is("SELECT")) return null;
            int i = 1;
            var stmt = new SelectAssignStmt();
            if (sql.Count > 2 && sql[1].Is("TOP"))
            {
                int end = sql[2].IsSymbol("(") ? Translator.MatchParen(sql, 2) + 1 : 3;
                stmt.Top = sql.GetRange(1, end - 1);
                i = end;
            }
            if (i + 1 >= sql.Count || sql[i].Kind != TokenKind.Variable || !sql[i + 1].IsSymbol("=")) return null;
            int from = Translator.FindTopLevel(sql, i, t => t.Is("FROM") || t.Is("WHERE") || t.Is("ORDER"));
            if (from < 0) from = sql.Count;
            foreach (var item in Translator.SplitTopLevel(sql.GetRange(i, from - i), ","))
            {
                if (item.Count < 3 || item[0].Kind != TokenKind.Variable || !item[1].IsSymbol("="))
                    throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.", 15);
                stmt.Vars.Add(item[0].Text);
                stmt.Exprs.Add(item.Skip(2).ToList());
            }
            stmt.Rest = sql.GetRange(from, sql.Count - from);
            return stmt;
        }
    }
}
