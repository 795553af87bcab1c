/*
 * Flags, as a warning, an event line whose employee record has no address at all. The employee is
 * looked up through the context using the line's EmployeePaymentEventLineId. A null line passes,
 * and so does an employee the context cannot find.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeAddressRequiredRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeAddressMissingError; }
        }

        public override Severity Severity
        {
            get { return Severity.Warning; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine)
        {
            if (paySuperEventLine == null)
            {
                return true;
            }

            // The employee comes from the context rather than from the line. A lookup miss is
            // treated as a pass, so this rule cannot report an employee that is absent from the
            // context.
            var paySuperEmployee = context.GetPaySuperEmployeeProjectionById(paySuperEventLine.EmployeePaymentEventLineId);
            if (paySuperEmployee == null)
            {
                return true;
            }

            return paySuperEmployee.Address != null;
        }
    }
}
