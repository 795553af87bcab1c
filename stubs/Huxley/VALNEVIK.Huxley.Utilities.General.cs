// Stand-in for the platform's collection helpers (VALNEVIK.Huxley.Utilities.General).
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
}
