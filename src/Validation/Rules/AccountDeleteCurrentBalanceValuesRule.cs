/*
 * Requires an account's stored balance figures to be zero before it can be deleted. The yielded
 * operation, keyed through SetKey with the account id, supplies a decimal, and Evaluate compares
 * the decimal under Key against zero.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountDeleteCurrentBalanceValuesRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            // The operation is created lazily, on enumeration, and uses the same account id that
            // the callback gives to SetKey.
            yield return new GetSumOfBalanceAndBalanceForeignInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountDeleteCurrentBalanceValuesMustBeZero;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {            
            // Decimal equality ignores scale, so 0.00m counts as zero and passes. Any other value
            // fails, whether positive or negative: -0.01m fails just as 250m does.
            if (context.GetScopedValue(Key, true, 0m) != 0)
            {
                return false;
            }
            return true;
        }
    }
}
