using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.QueryRepository.Utilities
{
    /// <summary>
    /// Reads of the company file through a request's scoped dictionary.
    /// </summary>
    public static class ScopedDictionaryExtensions
    {
        public static IExecutionContext GetExecutionContext(this IScopedDictionary context)
        {
            return context.ExecutionContext;
        }

        /// <summary>
        /// Every record of the company file that can be read as <typeparamref name="T"/>.
        /// </summary>
        public static IEnumerable<T> Query<T>(this IScopedDictionary context)
        {
            return context.GetExecutionContext().CompanyFile.Query<T>();
        }

        public static T GetById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return id.HasValue ? context.Query<T>().FirstOrDefault(a => a.Id == id.Value) : null;
        }

        public static T GetAccountById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return context.GetById<T>(id);
        }

        public static T GetCardById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return context.GetById<T>(id);
        }

        public static T GetPayrollCategoryById<T>(this IScopedDictionary context, int? id) where T : class, IProjection
        {
            return context.GetById<T>(id);
        }

        public static T GetCompanyPreferences<T>(this IScopedDictionary context) where T : class
        {
            return context.Query<T>().FirstOrDefault();
        }

        public static ICompanyPreferencesValidationProjection GetCompanyPreferences(this IScopedDictionary context)
        {
            return context.GetCompanyPreferences<ICompanyPreferencesValidationProjection>();
        }

        public static T GetAccountingProperties<T>(this IScopedDictionary context) where T : class
        {
            return context.Query<T>().FirstOrDefault();
        }

        public static IAccountingPropertiesValidationProjection GetAccountingProperties(this IScopedDictionary context)
        {
            return context.GetAccountingProperties<IAccountingPropertiesValidationProjection>();
        }

        public static IEnumerable<ILoginRoleEntitlementProjection> GetCurrentLoginRoleEntitlement(this IScopedDictionary context)
        {
            return context.Query<ILoginRoleEntitlementProjection>();
        }
    }
}
