/*
 * Blocks a currency change on an existing account that any tax code uses as its collected or paid
 * account. Tax codes come straight from the context, so this rule needs no initialization
 * operation.
 */
using System.Linq;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountCantChangeCurrencyIfLinkedTaxCodeRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.CantChangeAccCurrencyForTaxWarning;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            if (!account.Id.IsNew() && value.ForeignCurrencyId != account.TrackedCurrencyId)
            {
                // Scans every tax code value. A match on either account id field fails the rule,
                // and an empty set passes.
                return !context.GetTaxCodes().Values
                    .Any(tc => tc.CollectedAccountId == value.Id || tc.PaidAccountId == value.Id);
            }

            return true;
        }
    }
}
