// Stand-in for the platform's collection and enum helpers (VALNEVIK.Huxley.Utilities.General).
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Utilities.General
{
    public static class EnumerableExtensions
    {
        /// <summary>True when the sequence has no element.</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Any();

        /// <summary>True when the sequence has an element.</summary>
        public static bool IsNotEmpty<T>(this IEnumerable<T> source) => source.Any();

        /// <summary>The distinct elements of the sequence.</summary>
        public static ISet<T> ToSet<T>(this IEnumerable<T> source) => new HashSet<T>(source);
    }

    public static class ValueExtensions
    {
        /// <summary>The member of <typeparamref name="T"/> with the same name as <paramref name="value"/>.</summary>
        public static T ConvertToEnum<T>(this Enum value) where T : struct => (T)Enum.Parse(typeof(T), value.ToString());

        /// <summary>True when <paramref name="values"/> holds <paramref name="value"/>.</summary>
        public static bool In<T>(this T value, IEnumerable<T> values) => values.Contains(value);
    }
}
