/*
 * Warns when an employee address that counts as Australian has no state. Whether it counts is
 * decided by the IsInAustralia extension against the context's compliance region. A null line, an
 * unknown employee, no address, and an address outside Australia all pass.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeHasStateRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeHasNoStateError; }
        }

        public override Severity Severity
        {
            get { return VALNEVIK.Huxley.API.Core.Validation.Severity.Warning; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine)
        {
            if(paySuperEventLine == null)
            {
                return true;
            }

            var paySuperEmployee = context.GetPaySuperEmployeeProjectionById(paySuperEventLine.EmployeePaymentEventLineId);
            if (paySuperEmployee == null)
            {
                return true;
            }

            if (paySuperEmployee.Address == null)
            {
                return true;
            }

            // The compliance region is read from the context on every call and given to
            // IsInAustralia. The outcome therefore depends on the context as well as on the
            // address.
            var complianceRegion = context.GetComplianceRegion();
            if (!paySuperEmployee.Address.IsInAustralia(complianceRegion))
            {
                // Addresses that IsInAustralia rejects are exempt from the state requirement.
                return true;
            }

            // Only presence is tested here. Whether the state value is recognised is not checked
            // by this rule.
            return !string.IsNullOrWhiteSpace(paySuperEmployee.Address.State);
        }
    }
}
