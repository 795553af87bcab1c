/*
 * Fails a header account only when the compliance region is Australia and the scoped flag for its
 * Id is set. That flag comes from the employee payroll-details initialization operation, which
 * gets a callback calling SetKey with the account Id. Evaluate reads the flag under Key
 * afterwards. Non-header accounts pass, and so do headers in every other region.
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
    public class AccountHeaderLinkedEmployeePayrollDetailRule : DatabaseRule<IAccount>
    {

        /// <summary>
        /// Assigned only on the failing path, so it keeps the enum default until a failure and is
        /// never reset on a pass.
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
            yield return new DoesAccountLinkedEmployeePayrollDetailsInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            if (!value.IsHeader)
            {
                return true;
            }

            ComplianceRegion complianceRegion = context.GetComplianceRegion();
            // The && short-circuits, so the scoped flag is read only for Australia. Elsewhere a
            // linked header still passes.
            if (complianceRegion == ComplianceRegion.Australia && context.GetScopedValue(Key, true))
            {
                _defaultFailureCode = ValidationCodes.P_TMC_HeaderIsLinkedToCustomer;
                return false;
            }
            return true;
        }
    }
}
