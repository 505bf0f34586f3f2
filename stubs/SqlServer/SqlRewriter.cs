// Stands in for Microsoft SQL Server: a small TDS listener over SQLite, only what the project uses.
// This is not the real server.
//
// SqlRewriter splits a T-SQL batch into statements and rewrites the few T-SQL forms that SQLite lacks.
// The rewrites, and nothing more:
//   - statements end at ';', at a line holding only GO, and before an outer-level CREATE/ALTER/DROP TABLE|INDEX|
//     UNIQUE|VIEW|TRIGGER, INSERT, UPDATE or DELETE, or a SELECT after a complete statement (T-SQL needs no ';');
//   - SELECT [DISTINCT|ALL] TOP n / TOP (n)  ->  the TOP removed and LIMIT n appended at the end of that
//     SELECT (the end of the statement, or before the ')' closing its subquery);
//   - GETDATE()  ->  local time as text 'yyyy-MM-dd HH:mm:ss.fff';
//   - ISNULL(  ->  IFNULL(      LEN(  ->  LENGTH(
//   - N'...'  ->  '...'
//   - nvarchar(max) / varchar(max) / varbinary(max)  ->  nvarchar / varchar / varbinary;
//   - uniqueidentifier in CREATE/ALTER TABLE  ->  uniqueidentifier COLLATE NOCASE;
//   - the types decimal, numeric and money  ->  decimal REAL, numeric REAL, money REAL: REAL affinity keeps whole values
//     as reals, so that SQLite divides them as SQL Server divides decimals (10 / 3 is 3.333..., not 3);
//   - SET ... statements (SET NOCOUNT ON and the like)  ->  dropped;
//   - the table hint WITH (UPDLOCK, HOLDLOCK)  ->  dropped: SQLite lets one writer at a time, so a writing statement
//     already holds the tables it reads.
// String literals, [bracketed] and "quoted" names and comments are never rewritten.

using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    internal enum TokenKind { Word, Quoted, Text, Number, Parameter, Space, Comment, Symbol }

    internal sealed class Token
    {
        public readonly TokenKind Kind;
        public readonly string Value;

        public Token(TokenKind kind, string value) { Kind = kind; Value = value; }

        public bool IsWord(string word) => Kind == TokenKind.Word && string.Equals(Value, word, StringComparison.OrdinalIgnoreCase);
        public bool IsSymbol(char symbol) => Kind == TokenKind.Symbol && Value[0] == symbol;
        public bool IsBlank => Kind == TokenKind.Space || Kind == TokenKind.Comment;
    }

    internal static class SqlRewriter
    {
        private const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";

        private static readonly string[] DefinitionStarts = { "CREATE", "ALTER", "DROP" };
        private static readonly string[] DefinitionObjects = { "TABLE", "INDEX", "UNIQUE", "VIEW", "TRIGGER" };
        private static readonly string[] StatementStarts = { "INSERT", "UPDATE", "DELETE" };
        private static readonly string[] NoSplitAfter = { "ON", "FOR", "OF", "DO", "THEN", "AFTER", "BEFORE", "INSTEAD" };
        private static readonly string[] SelectJoiners = { "UNION", "ALL", "EXCEPT", "INTERSECT", "AS" };

        /// <summary>The batch as SQLite statements, rewritten; SET statements and empty ones left out.</summary>
        public static List<string> Rewrite(string batch)
        {
            List<string> result = new List<string>();
            foreach (List<Token> statement in Split(Tokenize(batch)))
            {
                Token first = statement.Find(t => !t.IsBlank);
                // SET statements are dropped, so a setting such as SET XACT_ABORT ON has no effect
                // in this stub. SQL Server, by contrast, applies such settings to the session.
                if (first != null && !first.IsWord("SET")) result.Add(RewriteStatement(statement));
            }
            return result;
        }

        public static List<Token> Tokenize(string sql)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                char after = i + 1 < sql.Length ? sql[i + 1] : '\0';
                int start = i;
                TokenKind kind;
                if (char.IsWhiteSpace(c))
                {
                    kind = TokenKind.Space;
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                }
                else if (c == '-' && after == '-')
                {
                    kind = TokenKind.Comment;
                    while (i < sql.Length && sql[i] != '\n') i++;
                }
                else if (c == '/' && after == '*')
                {
                    kind = TokenKind.Comment;
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && after == '\''))
                {
                    kind = TokenKind.Text;
                    if (c != '\'') start = ++i; // N'...' loses its N: SQLite text is Unicode already.
                    i = ScanQuoted(sql, i, '\'');
                }
                else if (c == '[' || c == '"')
                {
                    kind = TokenKind.Quoted;
                    i = ScanQuoted(sql, i, c == '[' ? ']' : '"');
                }
                else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
                {
                    kind = c == '@' ? TokenKind.Parameter : TokenKind.Word;
                    for (i++; i < sql.Length && IsWordChar(sql[i]); i++) { }
                }
                else if (char.IsDigit(c))
                {
                    kind = TokenKind.Number;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '.')) i++;
                }
                else
                {
                    kind = TokenKind.Symbol;
                    i++;
                }
                tokens.Add(new Token(kind, sql.Substring(start, i - start)));
            }
            return tokens;
        }

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';

        /// <summary>Index just past the closing quote; a doubled closing quote is part of the text.</summary>
        private static int ScanQuoted(string sql, int open, char close)
        {
            int i = open + 1;
            while (i < sql.Length)
            {
                if (sql[i] == close)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == close) { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            return sql.Length;
        }

        private static List<List<Token>> Split(List<Token> tokens)
        {
            List<List<Token>> statements = new List<List<Token>>();
            List<Token> current = new List<Token>();
            int depth = 0;
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if (token.IsSymbol('(')) depth++;
                if (token.IsSymbol(')') && depth > 0) depth--;
                if (depth == 0 && (token.IsSymbol(';') || IsGoLine(tokens, i)))
                {
                    statements.Add(current);
                    current = new List<Token>();
                    continue;
                }
                if (depth == 0 && token.Kind == TokenKind.Word && StartsNewStatement(current, token, NextSolidToken(tokens, i + 1)))
                {
                    statements.Add(current);
                    current = new List<Token>();
                }
                current.Add(token);
            }
            statements.Add(current);
            return statements;
        }

        private static bool IsGoLine(List<Token> tokens, int i)
        {
            if (!tokens[i].IsWord("GO")) return false;
            bool lineStart = i == 0 || (tokens[i - 1].Kind == TokenKind.Space && (i == 1 || tokens[i - 1].Value.Contains('\n')));
            bool lineEnd = i + 1 == tokens.Count || (tokens[i + 1].Kind == TokenKind.Space && (i + 2 == tokens.Count || tokens[i + 1].Value.Contains('\n')));
            return lineStart && lineEnd;
        }

        /// <summary>T-SQL needs no ';' between statements: a statement keyword at the outer level starts a new one.</summary>
        private static bool StartsNewStatement(List<Token> current, Token word, Token following)
        {
            List<Token> words = current.FindAll(t => !t.IsBlank);
            if (words.Count == 0) return false;
            Token previous = words[words.Count - 1];
            if (previous.IsSymbol(',') || previous.IsSymbol('(')) return false;
            if (Array.Exists(DefinitionStarts, w => word.IsWord(w)))
            {
                // CREATE TABLE starts a statement; ALTER TABLE T DROP COLUMN C does not.
                return following != null && Array.Exists(DefinitionObjects, w => following.IsWord(w));
            }
            if (Array.Exists(StatementStarts, w => word.IsWord(w)))
            {
                return !Array.Exists(NoSplitAfter, w => previous.IsWord(w));
            }
            if (!word.IsWord("SELECT") || Array.Exists(SelectJoiners, w => previous.IsWord(w))) return false;
            // A depth-0 SELECT continues "INSERT INTO T (...) SELECT" and "WITH x AS (...) SELECT".
            int outer = 0;
            bool valuesSeen = false, selectSeen = false;
            foreach (Token t in current)
            {
                if (t.IsSymbol('(')) outer++;
                if (t.IsSymbol(')')) outer--;
                if (outer == 0 && t.IsWord("VALUES")) valuesSeen = true;
                if (outer == 0 && t.IsWord("SELECT")) selectSeen = true;
            }
            if (words[0].IsWord("INSERT")) return valuesSeen || selectSeen;
            if (words[0].IsWord("WITH")) return selectSeen;
            return true;
        }

        private static string RewriteStatement(List<Token> tokens)
        {
            StringBuilder sql = new StringBuilder();
            // One entry per open parenthesis, and one for the statement: the LIMIT that its SELECT TOP asks for.
            List<string> limits = new List<string> { null };
            Token first = tokens.Find(t => !t.IsBlank);
            bool tableDefinition = first.IsWord("CREATE") || first.IsWord("ALTER");
            for (int i = tokens.IndexOf(first); i < tokens.Count; i++)
            {
                Token token = tokens[i];
                int next = NextSolid(tokens, i + 1);
                bool callFollows = next < tokens.Count && tokens[next].IsSymbol('(');
                if (token.IsSymbol('('))
                {
                    limits.Add(null);
                }
                else if (token.IsSymbol(')') && limits.Count > 1)
                {
                    string limit = limits[limits.Count - 1];
                    limits.RemoveAt(limits.Count - 1);
                    if (limit != null) sql.Append(" LIMIT ").Append(limit).Append(' ');
                }
                else if (token.IsWord("SELECT"))
                {
                    sql.Append(token.Value);
                    i = TakeTop(tokens, i + 1, sql, limits) - 1;
                    continue;
                }
                else if (token.IsWord("GETDATE") && callFollows)
                {
                    int close = NextSolid(tokens, next + 1);
                    if (close < tokens.Count && tokens[close].IsSymbol(')'))
                    {
                        sql.Append(Now);
                        i = close;
                        continue;
                    }
                }
                else if (token.IsWord("WITH") && callFollows && tokens[NextSolid(tokens, next + 1)].IsWord("UPDLOCK"))
                {
                    i = tokens.FindIndex(next, t => t.IsSymbol(')'));
                    continue;
                }
                else if (token.IsWord("ISNULL") || token.IsWord("LEN"))
                {
                    // IFNULL returns the second argument as it is, whereas SQL Server's ISNULL
                    // takes the type of the first argument and so cuts a longer replacement to
                    // that length. LENGTH also counts trailing spaces, which SQL Server's LEN
                    // leaves out.
                    if (callFollows) token = new Token(TokenKind.Word, token.IsWord("LEN") ? "LENGTH" : "IFNULL");
                }
                else if (token.Kind == TokenKind.Word && callFollows && IsMaxSize(tokens, next))
                {
                    // nvarchar(max) -> nvarchar: SQLite takes only numbers as a type's size.
                    sql.Append(token.Value);
                    i = NextSolid(tokens, NextSolid(tokens, next + 1) + 1);
                    continue;
                }
                else if (token.IsWord("uniqueidentifier") && tableDefinition)
                {
                    sql.Append(token.Value).Append(" COLLATE NOCASE");
                    continue;
                }
                else if (token.IsWord("decimal") || token.IsWord("numeric") || token.IsWord("money"))
                {
                    // Values then become binary floating point, whereas SQL Server's decimal and
                    // money are exact to their scale. Here 0.1 + 0.2 is not exactly 0.3.
                    sql.Append(token.Value).Append(" REAL");
                    continue;
                }
                sql.Append(token.Value);
            }
            string text = sql.ToString().TrimEnd();
            return limits[0] == null ? text : text + "\nLIMIT " + limits[0];
        }

        private static Token NextSolidToken(List<Token> tokens, int i)
        {
            i = NextSolid(tokens, i);
            return i < tokens.Count ? tokens[i] : null;
        }

        private static int NextSolid(List<Token> tokens, int i)
        {
            while (i < tokens.Count && tokens[i].IsBlank) i++;
            return i;
        }

        private static bool IsMaxSize(List<Token> tokens, int open)
        {
            int max = NextSolid(tokens, open + 1);
            int close = NextSolid(tokens, max + 1);
            return close < tokens.Count && tokens[max].IsWord("MAX") && tokens[close].IsSymbol(')');
        }

        /// <summary>After SELECT: copies [DISTINCT|ALL], drops TOP n / TOP (n) and notes n as the innermost limit.</summary>
        private static int TakeTop(List<Token> tokens, int i, StringBuilder sql, List<string> limits)
        {
            int word = NextSolid(tokens, i);
            if (word < tokens.Count && (tokens[word].IsWord("DISTINCT") || tokens[word].IsWord("ALL")))
            {
                for (; i <= word; i++) sql.Append(tokens[i].Value);
                word = NextSolid(tokens, i);
            }
            if (word >= tokens.Count || !tokens[word].IsWord("TOP")) return i;
            int count = NextSolid(tokens, word + 1);
            int after = count + 1;
            if (count < tokens.Count && tokens[count].IsSymbol('('))
            {
                count = NextSolid(tokens, count + 1);
                after = NextSolid(tokens, count + 1);
                if (after >= tokens.Count || !tokens[after++].IsSymbol(')')) return i;
            }
            if (count >= tokens.Count || (tokens[count].Kind != TokenKind.Number && tokens[count].Kind != TokenKind.Parameter)) return i;
            limits[limits.Count - 1] = limits[limits.Count - 1] ?? tokens[count].Value;
            sql.Append(' ');
            return after;
        }
    }
}
