/*
 * Warns when an employee address that counts as Australian lacks a postal code. Whether it counts
 * is decided by the IsInAustralia extension against the context's compliance region. A null line,
 * an unknown employee, no address, and an address outside Australia all pass.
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
    public class PaySuperEventLineEmployeeHasPostCodeRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeHasNoPostCodeError; }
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
                // Addresses that IsInAustralia rejects are exempt from the postal code
                // requirement.
                return true;
            }

            // A blank or whitespace-only PostalCode fails only for an address that reached this
            // point.
            return !string.IsNullOrWhiteSpace(paySuperEmployee.Address.PostalCode);
        }
    }
}
