// Part of the stand-in VTL engine (see VelocityEngine.cs): turns template text into delegates,
// one per text run, reference and directive, that render against a context.

using System.Collections;
using System.Globalization;
using System.Text;

namespace Velocity
{
    /// <summary>
    /// Turns VTL text into render delegates: ParseBlock gathers text, reference and directive nodes
    /// and recurses for #if and #foreach bodies, while ParseOr down to ParsePrimary build
    /// expression delegates, all reading from one shared position.
    /// </summary>
    internal delegate void Node(Dictionary<string, object> context, StringBuilder output);

    internal delegate object Expr(Dictionary<string, object> context);

    internal sealed class TemplateParser
    {
        /// <summary>
        /// Only these six directives are known, unlike Velocity, which also has #macro, #parse,
        /// #include, #break, #stop, #define and #evaluate; any other name followed by '(' throws
        /// here, and one without '(' stays as text.
        /// </summary>
        private static readonly string[] Directives = { "set", "if", "elseif", "else", "end", "foreach" };

        private readonly string s;
        private int pos;

        internal TemplateParser(string template) => s = template ?? string.Empty;

        /// <summary>
        /// Reads up to one of the given closing directives (none: to the end of the text) and
        /// returns the body, the directive that closed it and, for #elseif, its condition.
        /// </summary>
        internal (Node Body, string Stop, Expr Condition) ParseBlock(params string[] stops)
        {
            var nodes = new List<Node>();
            var text = new StringBuilder();

            void Flush()
            {
                var t = text.ToString();
                if (t.Length > 0)
                    nodes.Add((_, o) => o.Append(t));
                text.Clear();
            }

            while (pos < s.Length)
            {
                var start = pos;
                if (s[pos] == '$' && TryReference(out var silent) is { } reference)
                {
                    var raw = s[start..pos];
                    Flush();
                    nodes.Add((c, o) => o.Append(reference(c) is { } v ? VelocityEngine.ToText(v) : silent ? "" : raw));
                    continue;
                }

                var name = s[pos] == '#' ? ReadDirectiveName() : null;
                if (name == null)
                {
                    // There is no backslash escaping and no ## or #* *# comments here, unlike
                    // Velocity: a backslash is output before the reference or directive after it,
                    // and comment markers stay in the text.
                    text.Append(s[pos++]);
                    continue;
                }

                Expr condition = null;
                switch (name)
                {
                    case "elseif" or "else" or "end":
                        if (!stops.Contains(name))
                            throw Error($"#{name} without an open block");
                        if (name == "elseif")
                            condition = ParseParenthesised();
                        TakeLine(start, text);
                        Flush();
                        return (Sequence(nodes), name, condition);
                    case "set":
                        Expect('(');
                        Expect('$');
                        var variable = ReadIdentifier();
                        Expect('=');
                        var value = ParseOr();
                        Expect(')');
                        TakeLine(start, text);
                        Flush();
                        nodes.Add((c, _) => c[variable] = value(c));
                        break;
                    case "if":
                        condition = ParseParenthesised();
                        TakeLine(start, text);
                        Flush();
                        nodes.Add(ParseIf(condition));
                        break;
                    case "foreach":
                        Expect('(');
                        Expect('$');
                        var item = ReadIdentifier();
                        SkipWhitespace();
                        if (ReadIdentifier() != "in")
                            throw Error("#foreach needs 'in'");
                        var list = ParseOr();
                        Expect(')');
                        TakeLine(start, text);
                        Flush();
                        nodes.Add(Foreach(item, list, ParseBlock("end").Body));
                        break;
                }
            }

            if (stops.Length > 0)
                throw Error($"#{stops.Last()} missing");
            Flush();
            return (Sequence(nodes), null, null);
        }

        private Node ParseIf(Expr condition)
        {
            var branches = new List<(Expr Condition, Node Body)>();
            (Node Body, string Stop, Expr Condition) block;
            do
            {
                block = ParseBlock("elseif", "else", "end");
                branches.Add((condition, block.Body));
                condition = block.Condition;
            }
            while (block.Stop == "elseif");

            var otherwise = block.Stop == "else" ? ParseBlock("end").Body : null;
            return (c, o) =>
            {
                foreach (var branch in branches)
                {
                    if (VelocityEngine.IsTrue(branch.Condition(c)))
                    {
                        branch.Body(c, o);
                        return;
                    }
                }
                otherwise?.Invoke(c, o);
            };
        }

        private static Node Foreach(string item, Expr list, Node body) => (c, o) =>
        {
            // Unlike Velocity, no $foreach or $velocityCount loop counter is set; only the item
            // variable is bound.
            if (list(c) is not IEnumerable items || items is string)
                return;
            var had = c.TryGetValue(item, out var saved);
            foreach (var value in items)
            {
                c[item] = value;
                body(c, o);
            }
            if (had)
                c[item] = saved;
            else
                c.Remove(item);
        };

        private static Node Sequence(List<Node> nodes) => (c, o) => nodes.ForEach(n => n(c, o));

        /// <summary>At '#': the known directive name read (position after it), else null (position kept).</summary>
        private string ReadDirectiveName()
        {
            var p = pos + 1;
            var braced = p < s.Length && s[p] == '{';
            if (braced)
                p++;
            var end = p;
            while (end < s.Length && char.IsAsciiLetter(s[end]))
                end++;
            var name = s[p..end];
            if (braced && !(end < s.Length && s[end++] == '}'))
                return null;
            if (Directives.Contains(name))
            {
                pos = end;
                return name;
            }

            while (end < s.Length && s[end] is ' ' or '\t')
                end++;
            if (name.Length > 0 && end < s.Length && s[end] == '(')
                throw Error($"unknown directive #{name}");
            return null;
        }

        /// <summary>Drops the directive's line when nothing but blanks surrounds it there.</summary>
        private void TakeLine(int hash, StringBuilder text)
        {
            var before = hash;
            while (before > 0 && s[before - 1] is ' ' or '\t')
                before--;
            var after = pos;
            while (after < s.Length && s[after] is ' ' or '\t' or '\r')
                after++;
            if ((before > 0 && s[before - 1] != '\n') || (after < s.Length && s[after] != '\n'))
                return;
            text.Length -= hash - before;
            pos = Math.Min(after + 1, s.Length);
        }

        /// <summary>At '$': reads a reference and its .Prop / .Method(args) chain; null (position kept) when none starts here.</summary>
        private Expr TryReference(out bool silent)
        {
            var p = pos + 1;
            silent = p < s.Length && s[p] == '!';
            if (silent)
                p++;
            var braced = p < s.Length && s[p] == '{';
            if (braced)
                p++;
            if (p >= s.Length || !IsIdentifierStart(s[p]))
                return null;

            pos = p;
            var name = ReadIdentifier();
            Expr expr = c => c.TryGetValue(name, out var v) ? v : null;
            while (pos + 1 < s.Length && s[pos] == '.' && IsIdentifierStart(s[pos + 1]))
            {
                pos++;
                var member = ReadIdentifier();
                var target = expr;
                if (pos < s.Length && s[pos] == '(')
                {
                    pos++;
                    var args = new List<Expr>();
                    if (!Eat(')'))
                    {
                        do
                            args.Add(ParseOr());
                        while (Eat(','));
                        Expect(')');
                    }
                    expr = c => VelocityEngine.Invoke(target(c), member, args.Select(a => a(c)).ToArray());
                }
                else
                {
                    expr = c => VelocityEngine.GetProperty(target(c), member);
                }
            }
            if (braced)
                Expect('}');
            return expr;
        }

        private Expr ParseParenthesised()
        {
            Expect('(');
            var expr = ParseOr();
            Expect(')');
            return expr;
        }

        private Expr ParseOr()
        {
            var left = ParseAnd();
            while (EatOperator("||"))
            {
                var (l, r) = (left, ParseAnd());
                left = c => VelocityEngine.IsTrue(l(c)) || VelocityEngine.IsTrue(r(c));
            }
            return left;
        }

        private Expr ParseAnd()
        {
            var left = ParseComparison();
            while (EatOperator("&&"))
            {
                var (l, r) = (left, ParseComparison());
                left = c => VelocityEngine.IsTrue(l(c)) && VelocityEngine.IsTrue(r(c));
            }
            return left;
        }

        /// <summary>
        /// Only == and != compare here; Velocity's &lt;, &gt;, &lt;=, &gt;=, word operators such as
        /// eq, and and not, and arithmetic are not parsed.
        /// </summary>
        private Expr ParseComparison()
        {
            var left = ParseUnary();
            if (EatOperator("=="))
            {
                var right = ParseUnary();
                return c => VelocityEngine.AreEqual(left(c), right(c));
            }
            if (EatOperator("!="))
            {
                var right = ParseUnary();
                return c => !VelocityEngine.AreEqual(left(c), right(c));
            }
            return left;
        }

        private Expr ParseUnary()
        {
            if (EatOperator("!"))
            {
                var operand = ParseUnary();
                return c => !VelocityEngine.IsTrue(operand(c));
            }
            return ParsePrimary();
        }

        /// <summary>
        /// Unlike VTL, there are no list, range or map literals such as [1, 2], [1..3] or {}; an
        /// opening bracket or brace throws as unexpected.
        /// </summary>
        private Expr ParsePrimary()
        {
            SkipWhitespace();
            if (pos >= s.Length)
                throw Error("expression expected");
            var ch = s[pos];
            if (ch == '(')
                return ParseParenthesised();
            if (ch == '$')
                return TryReference(out _) ?? throw Error("reference expected");
            if (ch is '"' or '\'')
                return ParseString(ch);
            if (char.IsAsciiDigit(ch) || ch == '-')
            {
                var start = pos++;
                while (pos < s.Length && (char.IsAsciiDigit(s[pos]) || s[pos] == '.'))
                    pos++;
                var literal = s[start..pos];
                object number = int.TryParse(literal, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var i) ? (object)i
                    : decimal.TryParse(literal, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d
                    : throw Error($"bad number '{literal}'");
                return _ => number;
            }
            var word = IsIdentifierStart(ch) ? ReadIdentifier() : null;
            return word switch
            {
                "true" => _ => true,
                "false" => _ => false,
                _ => throw Error($"unexpected '{word ?? ch.ToString()}'")
            };
        }

        /// <summary>'text' is literal; "text" is itself a template, rendered on each use.</summary>
        private Expr ParseString(char quote)
        {
            var end = s.IndexOf(quote, pos + 1);
            if (end < 0)
                throw Error("unclosed string");
            var text = s[(pos + 1)..end];
            pos = end + 1;
            if (quote == '\'')
                return _ => text;
            var body = new TemplateParser(text).ParseBlock().Body;
            return c =>
            {
                var output = new StringBuilder();
                body(c, output);
                return output.ToString();
            };
        }

        private static bool IsIdentifierStart(char c) => char.IsAsciiLetter(c) || c == '_';

        private string ReadIdentifier()
        {
            var start = pos;
            while (pos < s.Length && (char.IsAsciiLetterOrDigit(s[pos]) || s[pos] == '_'))
                pos++;
            return start < pos ? s[start..pos] : throw Error("name expected");
        }

        private void SkipWhitespace()
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
        }

        private bool Eat(char c) => EatOperator(c.ToString());

        private bool EatOperator(string op)
        {
            SkipWhitespace();
            // "!" must not take the first half of "!=".
            if (string.CompareOrdinal(s, pos, op, 0, op.Length) != 0 || (op == "!" && pos + 1 < s.Length && s[pos + 1] == '='))
                return false;
            pos += op.Length;
            return true;
        }

        private void Expect(char c)
        {
            if (!Eat(c))
                throw Error($"'{c}' expected");
        }

        private VelocityException Error(string message) => new($"{message} at position {pos}");
    }
}
