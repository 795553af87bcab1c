// Stand-in for the platform's operation tree (VALNEVIK.Huxley.Utilities.Core): a tree of items whose
// root carries the scoped dictionary that every node shares.
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.Huxley.Utilities.Core
{
    public class Tree<T> : IScopedDictionary
    {
        private readonly List<Tree<T>> _children = new List<Tree<T>>();
        private readonly IScopedDictionary _scope;

        /// <summary>Creates a root over the given scope.</summary>
        public Tree(IScopedDictionary scope, T item = default(T))
        {
            _scope = scope;
            Item = item;
        }

        private Tree(Tree<T> parent, T item)
        {
            Parent = parent;
            _scope = parent._scope;
            Item = item;
        }

        public T Item { get; }

        public Tree<T> Parent { get; }

        public IEnumerable<Tree<T>> Children => _children;

        public Tree<T> AddChild(T item)
        {
            var child = new Tree<T>(this, item);
            _children.Add(child);
            return child;
        }

        public IExecutionContext ExecutionContext => _scope.ExecutionContext;

        public bool IsDefined(object key) => _scope.IsDefined(key);

        public void SetScopedValue<TKey, TValue>(TKey key, TValue value) => _scope.SetScopedValue(key, value);

        public TValue GetScopedValue<TKey, TValue>(TKey key) => _scope.GetScopedValue<TKey, TValue>(key);

        public TValue GetScopedValue<TKey, TValue>(TKey key, TValue defaultVal) => _scope.GetScopedValue(key, defaultVal);

        public TValue GetScopedValue<TKey, TValue>(TKey key, bool notFoundReturnsNull, TValue defaultVal = default(TValue), Func<TValue> valueFactory = null) =>
            _scope.GetScopedValue(key, notFoundReturnsNull, defaultVal, valueFactory);

        public TValue GetScopedValue<TValue>(string key, bool notFoundReturnsNull) => _scope.GetScopedValue<TValue>(key, notFoundReturnsNull);
    }
}
