/*
 * Reports whether an account id appears in any of four id lists stored as scoped values in the
 * context. The transaction-link rules call it before reading their own database flag, so a hit in
 * any list blocks the change.
 */
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountRuleHelper
    {
        /// <summary>
        /// The lists are checked in a fixed order, and the first one containing the id returns
        /// true; false comes back only when none of them does.
        /// </summary>
        public static bool HasLinkedOrderQuotes(IScopedDictionary context, IAccount value)
        {
            // Each list is filtered for the account id, and Any stops at the first match.
            if (context.GetScopedValue<ScopedValues, IEnumerable<int>>((ScopedValues)SBSScopedValues.LinkedSpecIds).Where(a => a == value.Id).Any())
            {
                return true;
            }

            if (context.GetScopedValue<ScopedValues, IEnumerable<int>>((ScopedValues)SBSScopedValues.LinkedSalariesIds).Where(a => a == value.Id).Any())
            {
                return true;
            }

            if (context.GetScopedValue<ScopedValues, IEnumerable<int>>((ScopedValues)SBSScopedValues.LinkedSquIds).Where(a => a == value.Id).Any())
            {
                return true;
            }

            if (context.GetScopedValue<ScopedValues, IEnumerable<int>>((ScopedValues)SBSScopedValues.LinkedOqIds).Where(a => a == value.Id).Any())
            {
                return true;
            }

            return false;
        }
    }
}
