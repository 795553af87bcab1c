/*
 * Blocks a header account that its initialization operation reports as linked to a payroll
 * category, unless the compliance product code is one of two codes that skip the check. The
 * operation's callback calls SetKey with the account Id so that Evaluate can read the flag under
 * Key. The failure code is stored in a field only when the check fails.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountLinkedToPayrollCategoryRule : DatabaseRule<IAccount>
    {
        /// <summary>
        /// Holds the enum default until a failure writes the payroll category code; a pass does not
        /// clear it.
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
            yield return new AccountLinkedToPayrollCategoryInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (value as ISAPIAccount);
            ProductCode complianceProductCode = context.GetComplianceProductCode();
            // For these two product codes the rule passes before the scoped flag is read.
            if (complianceProductCode == ProductCode.MoneyManager || complianceProductCode == ProductCode.SmallBusinessManager)
            {
                return true;
            }

            // The flag is read for header and non-header accounts alike, but only a header with
            // the flag set fails.
            var result = context.GetScopedValue(Key, true);
            if (account.IsHeader && result)
            {
                _DefaultFailureCode = ValidationCodes.P_TMC_HeaderCantBeLinkedToPayrollCategory;
                return false;
            }

            return true;
        }
    }
}
