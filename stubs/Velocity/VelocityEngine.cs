// Stand-in for an Apache Velocity (VTL) engine: none is served here, so this is a small VTL
// engine of its own, written for the attribute templates in options.xml.
//
// What it knows:
//   $a  ${a}  $!a  $a.Prop  $a.Method(args)   references; chains may be mixed ($a.B.C(1))
//   "text $a" (interpolated)  'text'  12  -3  1.5  true  false   literals
//   #set($a = expr)  #if(expr) #elseif(expr) #else #end  #foreach($x in expr) #end
//   ==  !=  &&  ||  !  ( )                                        operators
// Rules:
//   - An undefined (or null) reference prints as written; $!a prints nothing.
//   - .Prop reads a dictionary key, else a public property (name case-insensitive).
//     .Method(args) calls a public instance method of that name (case-insensitive) and argument
//     count, converting arguments where needed; no match gives null.
//   - false: null, false, "", an empty collection; anything else is true.
//   - == compares numbers by value, anything else by its text.
//   - #foreach runs over any IEnumerable except a string; the loop variable is restored after.
//   - "#name" is a directive only for the names above (#{else} also works). An unknown name
//     followed by "(" raises; any other "#" ("Room #5", "#x") is plain text.
//   - A directive alone on its line takes that whole line with it (leading blanks, newline).
//   - Identifiers are letters, digits and "_" (no "-"). No comments, escapes, ranges or macros.
// Every failure (bad syntax, a method that throws) surfaces as VelocityException.

using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Velocity
{
    public class VelocityException : Exception
    {
        public VelocityException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public static class VelocityEngine
    {
        /// <summary>Renders the template against a copy of the context (#set does not leak back).</summary>
        public static string Evaluate(string template, IDictionary<string, object> context)
        {
            try
            {
                var render = new TemplateParser(template).ParseBlock().Body;
                var output = new StringBuilder();
                render(new Dictionary<string, object>(context), output);
                return output.ToString();
            }
            catch (VelocityException)
            {
                throw;
            }
            catch (TargetInvocationException e)
            {
                throw new VelocityException(e.InnerException!.Message, e.InnerException);
            }
            catch (Exception e)
            {
                throw new VelocityException(e.Message, e);
            }
        }

        internal static string ToText(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

        internal static bool IsTrue(object value) => value switch
        {
            null => false,
            bool b => b,
            string s => s.Length > 0,
            ICollection c => c.Count > 0,
            _ => true
        };

        internal static bool AreEqual(object a, object b)
        {
            if (a == null || b == null)
                return a == b;
            if (IsNumber(a) && IsNumber(b))
                return Convert.ToDecimal(a, CultureInfo.InvariantCulture) == Convert.ToDecimal(b, CultureInfo.InvariantCulture);
            return ToText(a) == ToText(b);
        }

        private static bool IsNumber(object value) =>
            Type.GetTypeCode(value.GetType()) is >= TypeCode.SByte and <= TypeCode.Decimal;

        internal static object GetProperty(object target, string name)
        {
            if (target is IDictionary dictionary)
                return dictionary.Contains(name) ? dictionary[name] : null;
            return target?.GetType()
                          .GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                          ?.GetValue(target);
        }

        internal static object Invoke(object target, string name, object[] args)
        {
            if (target == null)
                return null;
            // Overloads needing the fewest conversions are tried first.
            var candidates = target.GetType()
                                   .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                                   .Where(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Length)
                                   .OrderBy(m => m.GetParameters().Zip(args).Count(p => p.Second != null && !p.First.ParameterType.IsInstanceOfType(p.Second)));
            foreach (var method in candidates)
            {
                var parameters = method.GetParameters();
                var converted = new object[args.Length];
                if (Enumerable.Range(0, args.Length).All(i => TryConvert(args[i], parameters[i].ParameterType, out converted[i])))
                    return method.Invoke(target, converted);
            }
            return null;
        }

        private static bool TryConvert(object value, Type type, out object result)
        {
            result = value;
            if (value == null)
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value))
                return true;
            try
            {
                result = Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is InvalidCastException or FormatException or OverflowException)
            {
                return false;
            }
        }
    }
}
