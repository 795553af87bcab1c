/*
 * Checks in memory, with no initialization operation, that a header account is not the collected
 * or paid account of any tax code held in the context. Non-header accounts pass.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderLinkedTaxCodeRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.P_TMC_AccountHeaderIsUsedOnTaxCode;
            }
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // The direct cast throws InvalidCastException when the value does not implement
            // ISAPIAccount.
            if (!((ISAPIAccount)value).IsHeader)
            {
                return true;
            }

            // Any is false on an empty collection, so with no tax codes the header passes. A match
            // on either account Id fails it.
            return !context.GetTaxCodes().Values.Any(tc => (tc.CollectedAccountId == value.Id || tc.PaidAccountId == value.Id));
        }
    }
}
