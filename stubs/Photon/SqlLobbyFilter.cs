// Stand-in for the Photon server's SQL-lobby filter: lobby-listed C0..C9 compared (=, <>, <, >...) with numbers or 'strings', AND/OR/NOT, brackets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

internal class SqlLobbyFilter
{
    static readonly Regex token = new Regex(@"\s*(?:(?<num>-?\d+(?:\.\d+)?)|'(?<str>(?:[^']|'')*)'|(?<id>[A-Za-z_]\w*)|(?<op><=|>=|<>|!=|==|=|<|>|\(|\)))");
    readonly List<KeyValuePair<string, object>> tokens = new List<KeyValuePair<string, object>>();
    readonly Func<Room, bool> test;
    int pos;

    public SqlLobbyFilter(string filter)
    {
        int at = 0;
        while (at < filter.Length && filter.Substring(at).Trim().Length > 0)
        {
            Match m = token.Match(filter, at);
            if (!m.Success || m.Index != at) throw new FormatException("unexpected '" + filter.Substring(at).Trim() + "'");
            at += m.Length;
            if (m.Groups["num"].Success) tokens.Add(Token("value", double.Parse(m.Groups["num"].Value, CultureInfo.InvariantCulture)));
            else if (m.Groups["str"].Success) tokens.Add(Token("value", m.Groups["str"].Value.Replace("''", "'")));
            else if (m.Groups["id"].Success) tokens.Add(Token("id", m.Groups["id"].Value));
            else tokens.Add(Token("op", m.Groups["op"].Value));
        }
        test = Or();
        if (pos < tokens.Count) throw new FormatException("unexpected '" + tokens[pos].Value + "'");
    }

    public bool Matches(Room room) { return test(room); }

    static KeyValuePair<string, object> Token(string kind, object value) { return new KeyValuePair<string, object>(kind, value); }

    bool Next(string kind, string text)
    {
        if (pos >= tokens.Count || tokens[pos].Key != kind || !string.Equals((string)tokens[pos].Value, text, StringComparison.OrdinalIgnoreCase)) return false;
        pos++;
        return true;
    }

    KeyValuePair<string, object> Take(string kind)
    {
        if (pos >= tokens.Count || tokens[pos].Key != kind) throw new FormatException(kind + " expected");
        return tokens[pos++];
    }

    Func<Room, bool> Or()
    {
        Func<Room, bool> left = And();
        while (Next("id", "OR")) { Func<Room, bool> a = left, b = And(); left = r => a(r) || b(r); }
        return left;
    }

    Func<Room, bool> And()
    {
        Func<Room, bool> left = Unary();
        while (Next("id", "AND")) { Func<Room, bool> a = left, b = Unary(); left = r => a(r) && b(r); }
        return left;
    }

    Func<Room, bool> Unary()
    {
        if (Next("id", "NOT")) { Func<Room, bool> inner = Unary(); return r => !inner(r); }
        if (Next("op", "("))
        {
            Func<Room, bool> inner = Or();
            if (!Next("op", ")")) throw new FormatException(") expected");
            return inner;
        }
        string property = (string)Take("id").Value;
        // Each comparison must be a column, one of these operators and a single value, so SQL
        // forms such as "C0 BETWEEN 345 AND 475" throw a FormatException in this stub, unlike the
        // Photon server, which takes the filter as an SQL where clause and accepts them.
        string op = (string)Take("op").Value;
        if (op == "(" || op == ")") throw new FormatException("comparison expected after " + property);
        object value = Take("value").Value;
        return r => r.IsListedInLobby(property) && Compare(r.customProperties[property], op, value);
    }

    static bool Compare(object actual, string op, object expected)
    {
        if (actual == null) return false;
        int c;
        if (expected is double)
        {
            double number;
            if (!double.TryParse(Convert.ToString(actual, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return false;
            c = number.CompareTo((double)expected);
        }
        else c = string.CompareOrdinal(actual.ToString(), (string)expected);
        switch (op)
        {
            case "=": case "==": return c == 0;
            case "<>": case "!=": return c != 0;
            case "<": return c < 0;
            case "<=": return c <= 0;
            case ">": return c > 0;
            default: return c >= 0;
        }
    }
}
