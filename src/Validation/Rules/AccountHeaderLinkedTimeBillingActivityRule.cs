/*
 * Blocks a header account when the scoped flag from its linked-activity initialization operation
 * is set. The operation gets a callback that calls SetKey with the account Id, and Evaluate reads
 * the flag under Key, so initialization has to come first. Non-header accounts pass. The failure
 * code is recorded in a field only when the check fails.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderLinkedTimeBillingActivityRule : DatabaseRule<IAccount>
    {
        /// <summary>
        /// Holds the enum default until a failure writes the time billing activity code; a pass
        /// leaves it unchanged.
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
            yield return new GetAccountLinkedActivityInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(Huxley.Utilities.API.IScopedDictionary context, IAccount value)
        {
            if (!((ISAPIAccount)value).IsHeader)
            {
                return true;
            }

            bool result = context.GetScopedValue(Key, true);

            if (result)
            {
                _DefaultFailureCode = ValidationCodes.P_TMC_HeaderIsLinkedToTimeBillingActivity;
                // result is true here, so this always returns false.
                return !result;
            }
            return true;
        }
    }
}
