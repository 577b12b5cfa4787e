// Stand-in for the Boo runtime helpers (Boo.Lang.Runtime) that the decompiled scripts call:
// op_Addition adds numbers or joins strings, Coerce converts, EqualityOperator compares.
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        static string Str(object o) => o is float f ? f.ToString(System.Globalization.CultureInfo.InvariantCulture) : o is double d ? d.ToString(System.Globalization.CultureInfo.InvariantCulture) : o?.ToString() ?? "";
        public static string op_Addition(string a, string b) => a + b;
        public static string op_Addition(string a, object b) => a + Str(b);
        public static string op_Addition(object a, string b) => Str(a) + b;
        public static object op_Addition(object a, object b)
        {
            if (a is string || b is string) return Str(a) + Str(b);
            if (IsNumber(a) && IsNumber(b))
            {
                if (a is int && b is int) return (int)a + (int)b;
                if (a is double || b is double) return Convert.ToDouble(a) + Convert.ToDouble(b);
                return Convert.ToSingle(a) + Convert.ToSingle(b);
            }
            throw new InvalidOperationException("Operator '+' cannot be used with " + a?.GetType() + " and " + b?.GetType());
        }
        static bool IsNumber(object o) => o is int || o is float || o is double || o is long || o is short || o is byte;

        public static object Coerce(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt32(value));
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(value, type);
            throw new InvalidCastException("Cannot cast from source type '" + value.GetType() + "' to destination type '" + type + "'.");
        }
        public static int UnboxInt32(object o) => Convert.ToInt32(o);
        public static bool ToBool(object o) => o switch
        {
            null => false,
            bool b => b,
            UnityEngine.Object u => (bool)u,
            string s => s.Length > 0,
            IConvertible c => c.ToDouble(null) != 0,
            _ => true
        };
        public static bool EqualityOperator(object a, object b)
        {
            if (a is UnityEngine.Object || b is UnityEngine.Object) return (a as UnityEngine.Object) == (b as UnityEngine.Object);
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
            return Equals(a, b);
        }
        public static IEnumerator GetEnumerator(object o) => o == null ? new object[0].GetEnumerator() : ((IEnumerable)o).GetEnumerator();
    }
}
