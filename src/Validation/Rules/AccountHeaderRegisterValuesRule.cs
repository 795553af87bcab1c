/*
 * Fails an account whose IsHeader is true while TrackedIsHeader.Value is false, if value remains
 * on it. It fails when the decimal register total loaded by its initialization operation is
 * non-zero, or when it is a profit and loss account with a non-zero opening balance. The
 * operation's callback calls SetKey with the account Id so the total can be read under Key.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using System;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderRegisterValuesRule : DatabaseRule<IAccount>
    {
        /// <summary>
        /// Written only on the two failing paths, both with the same code; otherwise it keeps the
        /// enum default.
        /// </summary>
        private ValidationCodes _DefaultFailureCode;

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return _DefaultFailureCode;
            }
        }

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new GetAccountRegisterTotalValueInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            ISAPIAccount a = (value as ISAPIAccount);

            // Only this combination is checked. An account whose IsHeader and
            // TrackedIsHeader.Value are both true, or one that is not a header, passes.
            if( a.IsHeader && !a.TrackedIsHeader.Value )
            {
                // The total fails in either sign. For example, -20 fails, and only exactly 0
                // reaches the opening balance check. A profit and loss account with total 0 and
                // opening balance 150 then fails there, while the same account with opening
                // balance 0 passes.
                if (context.GetScopedValue<Decimal>(Key, true) != 0)
                {
                    _DefaultFailureCode = ValidationCodes.P_TMC_CannotChangeHeaderToDPE;
                    return false;
                }
                else if (a.IsProfitAndLossAccount && a.OpeningBalance.Value != 0)
                {
                    _DefaultFailureCode = ValidationCodes.P_TMC_CannotChangeHeaderToDPE;
                    return false;
                }
            }

            return true;

        }
    }
}
