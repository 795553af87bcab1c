/*
 * Non-blocking database rule that compares a superannuation fund's type with the fetched copy of
 * the same fund. Initialization queues a fetch by fund id and sets the rule's key to that id.
 * Evaluate reads the fetched fund under the key and passes when the two types match. A null fund,
 * an id of 0 or a missing fetched copy passes.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class SuperannuationFundTypeCannotBeChangedRule : DatabaseRule<ISuperannuationFund>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(ISuperannuationFund instance)
        {
            // The key is the fund id, so each fund's fetched copy is kept under its own entry.
            yield return new GetSuperannuationFundInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.Investment_FundTypeCannotBeChanged;

        public override Severity Severity => Severity.NonBlocking;

        public override bool Evaluate([NotNull] IScopedDictionary context, ISuperannuationFund superFund)
        {
            if (superFund == null)
            {
                return true;
            }

            // An id of 0 passes without consulting any fetched value.
            if (superFund.Id == 0)
            {
                return true;
            }

            // A null default means a missing fetched copy passes rather than failing.
            var original = context.GetScopedValue(Key, defaultVal: (ISAPISuperannuationFund)null);
            if (original == null)
            {
                return true;
            }

            return original.FundType == superFund.FundType;
        }
    }
}
