// Stand-in for BrightSword.SwissKnife (not served by NuGet here): the three extension methods the
// code calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrightSword.SwissKnife
{
    public static class TypeExtensions
    {
        /// <summary>The type name as written in C#: "Rule" or "Rule&lt;ISAPICategory&gt;".</summary>
        public static string PrintableName(this Type type)
        {
            if (!type.IsGenericType)
            {
                return type.Name;
            }

            var name = type.Name.Substring(0, type.Name.IndexOf('`'));
            return $"{name}<{string.Join(", ", type.GetGenericArguments().Select(PrintableName))}>";
        }
    }

    public static class MonadExtensions
    {
        /// <summary>The function of the value, or the default when the value is null.</summary>
        public static TResult Maybe<T, TResult>(this T value, Func<T, TResult> func, TResult defaultResult = default(TResult))
            where T : class =>
            value == null ? defaultResult : func(value);
    }

    public static class EnumerableExtensions
    {
        /// <summary>True when no element occurs twice.</summary>
        public static bool AllUnique<T>(this IEnumerable<T> source)
        {
            var seen = new HashSet<T>();
            return source.All(seen.Add);
        }
    }
}
