using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.CompanyFile;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.Dynamic;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// The host's part: a company file holding the given records, and a scope over it.
    /// </summary>
    internal static class CompanyFileContext
    {
        public static ScopedDictionary Scope(params object[] records) =>
            new ScopedDictionary(new ExecutionContext { CompanyFile = new InMemoryCompanyFile().Add(records) });

        public static Tree<IBusinessOperation> Tree(params object[] records) =>
            new Tree<IBusinessOperation>(Scope(records));

        public static T New<T>() where T : class => JalviBexDynamicType<T>.NewInstance();

        /// <summary>A record of the company file, its members (get-only ones too) set through <c>dynamic</c>.</summary>
        public static T Make<T>(Action<dynamic> set) where T : class
        {
            var record = New<T>();
            set(record);
            return record;
        }

        /// <summary>A record of the company file with the given property values (get-only ones too).</summary>
        public static T Make<T>(object values) where T : class
        {
            var record = New<T>();
            foreach (var property in values.GetType().GetProperties())
            {
                record.GetType().GetProperty(property.Name).SetValue(record, property.GetValue(values));
            }

            return record;
        }
    }
}
