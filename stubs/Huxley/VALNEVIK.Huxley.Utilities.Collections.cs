// Stand-in for the platform's collection helpers (VALNEVIK.Huxley.Utilities.Collections).
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Utilities.Collections
{
    public static class CollectionExtensions
    {
        /// <summary>The elements that pass <paramref name="predicate"/>.</summary>
        public static IEnumerable<T> Filter<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Where(predicate);

        /// <summary>The pairs as a dictionary, the values of a repeated key added together.</summary>
        public static Dictionary<TKey, decimal> KVPsToDictionaryCombineDuplicated<TKey>(this IEnumerable<KeyValuePair<TKey, decimal>> pairs)
        {
            var result = new Dictionary<TKey, decimal>();
            foreach (var pair in pairs)
            {
                result[pair.Key] = result.TryGetValue(pair.Key, out var value) ? value + pair.Value : pair.Value;
            }

            return result;
        }
    }
}
