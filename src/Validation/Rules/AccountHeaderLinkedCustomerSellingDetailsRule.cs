/*
 * Blocks a header account when the scoped flag for its Id is set; that flag is loaded by the
 * customer selling-details initialization operation. Non-header accounts always pass.
 * GetInitializationOperations hands the operation a callback that calls SetKey with the same Id,
 * and Evaluate reads the flag under Key, so the operations need to run before Evaluate.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderLinkedCustomerSellingDetailsRule : DatabaseRule<IAccount>
    {
        /// <summary>
        /// Backs DefaultFailureCode and is written only when Evaluate fails. It holds the enum's
        /// default value until the first failure and is not cleared when a later evaluation passes.
        /// </summary>
        ValidationCodes _defaultFailureCode;


        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return _defaultFailureCode;
            }
        }

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesAccountLinkedCustomerSellingDetailsInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            if (!value.IsHeader)
            {
                return true;
            }

            var result = context.GetScopedValue(Key, true);
            if (result)
            {
                _defaultFailureCode = ValidationCodes.P_TMC_HeaderIsLinkedToCustomer;
                // result is true inside this branch, so this always returns false.
                return !result;
            }
            return true;

        }
    }
}
