// Stand-in for the platform's scoped dictionary (VALNEVIK.Huxley.Utilities.API): the per-request
// store of values that validation rules and services share, keyed by strings or enum members.
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Utilities.API
{
    public interface IScopedDictionary
    {
        /// <summary>The execution context (company file, settings, user) of this scope.</summary>
        IExecutionContext ExecutionContext { get; }

        bool IsDefined(object key);

        void SetScopedValue<TKey, TValue>(TKey key, TValue value);

        TValue GetScopedValue<TKey, TValue>(TKey key);

        TValue GetScopedValue<TKey, TValue>(TKey key, TValue defaultVal);

        TValue GetScopedValue<TKey, TValue>(TKey key, bool notFoundReturnsNull, TValue defaultVal = default(TValue), Func<TValue> valueFactory = null);

        TValue GetScopedValue<TValue>(string key, bool notFoundReturnsNull);
    }

    /// <summary>
    /// A flat scope: values stored as <see cref="Lazy{T}"/> are unwrapped when read; a key that holds
    /// nothing reads as the default the caller gives.
    /// </summary>
    public class ScopedDictionary : IScopedDictionary
    {
        private readonly Dictionary<object, object> _values = new Dictionary<object, object>();

        public ScopedDictionary(IExecutionContext executionContext)
        {
            ExecutionContext = executionContext;
        }

        public IExecutionContext ExecutionContext { get; }

        public bool IsDefined(object key) => _values.ContainsKey(key);

        public void SetScopedValue<TKey, TValue>(TKey key, TValue value) => _values[key] = value;

        public TValue GetScopedValue<TKey, TValue>(TKey key) => GetScopedValue<TKey, TValue>(key, false);

        public TValue GetScopedValue<TKey, TValue>(TKey key, TValue defaultVal) => GetScopedValue(key, true, defaultVal);

        public TValue GetScopedValue<TValue>(string key, bool notFoundReturnsNull) => GetScopedValue<string, TValue>(key, notFoundReturnsNull);

        public TValue GetScopedValue<TKey, TValue>(TKey key, bool notFoundReturnsNull, TValue defaultVal = default(TValue), Func<TValue> valueFactory = null)
        {
            if (!_values.TryGetValue(key, out var stored))
            {
                if (valueFactory != null)
                {
                    var value = valueFactory();
                    _values[key] = value;
                    return value;
                }

                return defaultVal;
            }

            if (!(stored is TValue) && stored != null && stored.GetType().IsGenericType && stored.GetType().GetGenericTypeDefinition() == typeof(Lazy<>))
            {
                stored = stored.GetType().GetProperty(nameof(Lazy<object>.Value)).GetValue(stored);
            }

            return stored == null ? default(TValue) : (TValue)stored;
        }
    }

    /// <summary>Named only by a using alias (Rules/TransactionLinesBalancedRule.cs); nothing is called on it.</summary>
    public static class Guard
    {
    }
}
