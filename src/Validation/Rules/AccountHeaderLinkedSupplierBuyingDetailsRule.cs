/*
 * Blocks a header account when the scoped flag from the supplier buying-details initialization
 * operation for its Id is set. Non-header accounts pass. The operation gets a callback that calls
 * SetKey with that Id, and Evaluate reads the flag under Key afterwards. The failure code is kept
 * in a field and reported through DefaultFailureCode.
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
    public class AccountHeaderLinkedSupplierBuyingDetailsRule : DatabaseRule<IAccount>
    {

        /// <summary>
        /// Set only on failure, to the same customer-linked code the customer selling-details rule
        /// uses, and never cleared on a pass.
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
            yield return new DoesAccountLinkedSupplierBuyDetailsInitializationOperation(instance.Id, () => SetKey(instance.Id));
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
