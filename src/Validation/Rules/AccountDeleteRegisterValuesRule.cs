/*
 * Requires an account's register activity and adjustment total to be zero before deletion, with an
 * exemption for header accounts. The yielded operation, tied to the account id through the SetKey
 * callback, supplies a decimal under Key. Evaluate checks the context's skip flag first and then
 * compares that total with zero.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountDeleteRegisterValuesRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            // The operation is created lazily, on enumeration, using the same id that the callback
            // passes to SetKey.
            yield return new GetActivityAndAdjustmentTotalValueAtRegisterInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountDeleteRegisterValuesMustBeZero;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // Both conditions must hold. When the skip flag is set and the account is a header,
            // the rule passes without reading the total. When the flag is set but the account is a
            // detail account, the rule goes on to the total check.
            if (context.GetScopedValue(ScopedValues.SkipDeleteRegisterValuesOfHeaderAccountsRule, true) && value.IsHeader)
            {
                // For bulk account deletion, this rule should only apply to detail accounts.
                return true;
            }

            // Decimal equality ignores scale, so 0.00m passes. Any other total fails, for example
            // 150.25m or -3m.
            if (context.GetScopedValue(Key, true, 0m) != 0)
            {
                return false;
            }
            return true;
        }
    }
}
