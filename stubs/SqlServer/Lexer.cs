// Part of the SQL Server stand-in (stubs/SqlServer): splits T-SQL text into tokens.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    public enum TokenKind { Word, Quoted, String, Number, Variable, Symbol }

    public sealed class Token
    {
        public TokenKind Kind;
        public string Text;      // words: as written; quoted: the name inside; strings: the value
        public bool National;    // N'...'

        public Token(TokenKind kind, string text) { Kind = kind; Text = text; }

        public bool Is(string word) =>
            Kind == TokenKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);

        public bool IsSymbol(string symbol) => Kind == TokenKind.Symbol && Text == symbol;

        public bool IsName => Kind == TokenKind.Word || Kind == TokenKind.Quoted;

        public string Upper => Text.ToUpperInvariant();

        public override string ToString() => Kind switch
        {
            TokenKind.Quoted => "[" + Text + "]",
            TokenKind.String => (National ? "N'" : "'") + Text.Replace("'", "''") + "'",
            _ => Text
        };
    }

    public static class Lexer
    {
        public static List<Token> Tokenize(string sql)
        {
            var tokens = new List<Token>();
            int i = 0, n = sql.Length;
            while (i < n)
            {
                char c = sql[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && sql[i + 1] == '-')
                {
                    while (i < n && sql[i] != '\n') i++;
                    continue;
                }
                if (c == '/' && i + 1 < n && sql[i + 1] == '*')
                {
                    // A block comment that is never closed runs to the end of the text and
                    // silently ends the tokens there, while SQL Server reports error 113 for a
                    // missing end comment mark.
                    int depth = 0;
                    do
                    {
                        if (sql[i] == '/' && i + 1 < n && sql[i + 1] == '*') { depth++; i += 2; }
                        else if (sql[i] == '*' && i + 1 < n && sql[i + 1] == '/') { depth--; i += 2; }
                        else i++;
                    } while (depth > 0 && i < n);
                    continue;
                }
                if ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\'')
                {
                    tokens.Add(new Token(TokenKind.String, ReadQuoted(sql, ref i, 1, '\'')) { National = true });
                    continue;
                }
                if (c == '\'') { tokens.Add(new Token(TokenKind.String, ReadQuoted(sql, ref i, 0, '\''))); continue; }
                if (c == '[') { tokens.Add(new Token(TokenKind.Quoted, ReadQuoted(sql, ref i, 0, ']'))); continue; }
                if (c == '"') { tokens.Add(new Token(TokenKind.Quoted, ReadQuoted(sql, ref i, 0, '"'))); continue; }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
                {
                    int start = i;
                    while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n &&
                        (char.IsDigit(sql[i + 1]) || ((sql[i + 1] == '-' || sql[i + 1] == '+') && i + 2 < n && char.IsDigit(sql[i + 2]))))
                    {
                        i += 2;
                        while (i < n && char.IsDigit(sql[i])) i++;
                    }
                    tokens.Add(new Token(TokenKind.Number, sql.Substring(start, i - start)));
                    continue;
                }
                if (c == '@' || c == '#' || IsWordStart(c))
                {
                    int start = i++;
                    while (i < n && (IsWordPart(sql[i]) || sql[i] == '@' || sql[i] == '#')) i++;
                    string text = sql.Substring(start, i - start);
                    tokens.Add(new Token(c == '@' && !text.StartsWith("@@") ? TokenKind.Variable : TokenKind.Word, text));
                    continue;
                }
                string two = i + 1 < n ? sql.Substring(i, 2) : null;
                if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "!<" || two == "!>" || two == "::")
                {
                    tokens.Add(new Token(TokenKind.Symbol, two));
                    i += 2;
                    continue;
                }
                tokens.Add(new Token(TokenKind.Symbol, c.ToString()));
                i++;
            }
            return tokens;
        }

        static bool IsWordStart(char c) => char.IsLetter(c) || c == '_';

        static bool IsWordPart(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$';

        static string ReadQuoted(string sql, ref int i, int prefix, char close)
        {
            i += prefix + 1;
            var sb = new StringBuilder();
            while (i < sql.Length)
            {
                if (sql[i] == close)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == close) { sb.Append(close); i += 2; continue; }
                    i++;
                    return sb.ToString();
                }
                sb.Append(sql[i++]);
            }
            // This is raised with the default class 16, while SQL Server reports error 105 at
            // severity 15.
            throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
        }
    }

    /// <summary>An error reported to the client as a SQL Server ERROR token.</summary>
    public sealed class SqlError : Exception
    {
        public int Number { get; }
        public byte Class { get; }

        public SqlError(int number, string message, byte severity = 16) : base(message)
        {
            Number = number;
            Class = severity;
        }
    }
}
