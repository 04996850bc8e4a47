// STAND-IN for System.Management (WMI): the WQL that the program sends, evaluated on a host's
// instances. SELECT * | names FROM class [WHERE condition]; conditions join comparisons with AND,
// OR, NOT and brackets; comparisons are =, <>, !=, <, >, <=, >=, LIKE (% and _) and IS [NOT] NULL
// against quoted strings (\ escapes), numbers and TRUE/FALSE. Names and strings compare without
// case; numbers and booleans by value; datetime properties as times (a DMTF date or a date the
// current culture reads).

namespace System.Management
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;

    internal class Wql
    {
        public string ClassName;
        public List<string> Names;
        private readonly Func<Instance, bool> where;

        private readonly List<string> tokens = new List<string>();
        private int next;

        public Wql(string text)
        {
            Tokenize(text ?? "");
            Expect("SELECT");
            if (Peek() == "*")
            {
                next++;
            }
            else
            {
                Names = new List<string> { Take() };
                while (Peek() == ",")
                {
                    next++;
                    Names.Add(Take());
                }
            }
            Expect("FROM");
            ClassName = Take();
            where = i => true;
            if (Is("WHERE"))
            {
                next++;
                where = Or();
            }
            if (next < tokens.Count)
            {
                throw Invalid();
            }
        }

        public bool Matches(Instance instance)
        {
            return where(instance);
        }

        private Exception Invalid()
        {
            return new FormatException("Invalid query");
        }

        private void Tokenize(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'' || c == '"')
                {
                    StringBuilder s = new StringBuilder("'");
                    for (i++; i < text.Length && text[i] != c; i++)
                    {
                        if (text[i] == '\\' && i + 1 < text.Length)
                        {
                            i++;
                        }
                        s.Append(text[i]);
                    }
                    if (i++ >= text.Length)
                    {
                        throw Invalid();
                    }
                    tokens.Add(s.ToString());
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.')
                {
                    int start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.' || (i == start && text[i] == '-')))
                    {
                        i++;
                    }
                    tokens.Add(text.Substring(start, i - start));
                }
                else
                {
                    string two = i + 1 < text.Length ? text.Substring(i, 2) : "";
                    string op = two == "<>" || two == "!=" || two == "<=" || two == ">=" ? two : c.ToString();
                    if ("=<>!(),*<=>=<>".IndexOf(op[0]) < 0)
                    {
                        throw Invalid();
                    }
                    tokens.Add(op);
                    i += op.Length;
                }
            }
        }

        private string Peek()
        {
            return next < tokens.Count ? tokens[next] : null;
        }

        private bool Is(string word)
        {
            return string.Equals(Peek(), word, StringComparison.OrdinalIgnoreCase);
        }

        private string Take()
        {
            if (next >= tokens.Count)
            {
                throw Invalid();
            }
            return tokens[next++];
        }

        private void Expect(string word)
        {
            if (!string.Equals(Take(), word, StringComparison.OrdinalIgnoreCase))
            {
                throw Invalid();
            }
        }

        private Func<Instance, bool> Or()
        {
            Func<Instance, bool> left = And();
            while (Is("OR"))
            {
                next++;
                Func<Instance, bool> a = left, b = And();
                left = i => a(i) || b(i);
            }
            return left;
        }

        private Func<Instance, bool> And()
        {
            Func<Instance, bool> left = Not();
            while (Is("AND"))
            {
                next++;
                Func<Instance, bool> a = left, b = Not();
                left = i => a(i) && b(i);
            }
            return left;
        }

        private Func<Instance, bool> Not()
        {
            if (Is("NOT"))
            {
                next++;
                Func<Instance, bool> a = Not();
                return i => !a(i);
            }
            if (Peek() == "(")
            {
                next++;
                Func<Instance, bool> inner = Or();
                Expect(")");
                return inner;
            }
            string name = Take();
            string op = Take().ToUpperInvariant();
            if (op == "IS")
            {
                bool not = Is("NOT");
                if (not)
                {
                    next++;
                }
                Expect("NULL");
                return i => (i.Get(name) == null) != not;
            }
            string literal = Take();
            return i => Compare(i.Find(name), op, literal);
        }

        private static bool Compare(PropertyData property, string op, string literal)
        {
            object value = property == null ? null : property.Value;
            if (value == null || value is Array)
            {
                return false;
            }
            string text = literal.StartsWith("'") ? literal.Substring(1) : literal;
            if (op == "LIKE")
            {
                string pattern = "^" + Regex.Escape(text).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(value.ToString(), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            int order;
            DateTime a, b;
            if (property.CimType == "datetime" && ToTime(value.ToString(), out a) && ToTime(text, out b))
            {
                order = a.CompareTo(b);
            }
            else if (value is bool)
            {
                order = ((bool)value).CompareTo(text.ToLowerInvariant() == "true" || text == "1");
            }
            else if (!(value is string))
            {
                double number;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return false;
                }
                order = Convert.ToDouble(value, CultureInfo.InvariantCulture).CompareTo(number);
            }
            else
            {
                order = string.Compare((string)value, text, StringComparison.OrdinalIgnoreCase);
            }
            switch (op)
            {
                case "=": return order == 0;
                case "<>":
                case "!=": return order != 0;
                case "<": return order < 0;
                case ">": return order > 0;
                case "<=": return order <= 0;
                case ">=": return order >= 0;
            }
            throw new FormatException("Invalid query");
        }

        /// <summary>
        /// A DMTF date (yyyymmddHHMMSS.mmmmmmsUUU, UUU the minutes from UTC) or a date in the current culture.
        /// </summary>
        public static bool ToTime(string text, out DateTime time)
        {
            DateTime local;
            if (text.Length == 25 && DateTime.TryParseExact(text.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out local))
            {
                int offset;
                if (int.TryParse(text.Substring(21), NumberStyles.Integer, CultureInfo.InvariantCulture, out offset))
                {
                    offset = text[21] == '-' ? -Math.Abs(offset) : Math.Abs(offset);
                    time = DateTime.SpecifyKind(local.AddMinutes(-offset), DateTimeKind.Utc);
                    return true;
                }
            }
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out time))
            {
                return true;
            }
            return false;
        }
    }
}
