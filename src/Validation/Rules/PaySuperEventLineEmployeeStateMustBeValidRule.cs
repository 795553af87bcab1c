/*
 * Checks that the state on the address of the employee projection linked to a super event line is
 * one that StatesOfAustraliaResourceHelper recognises. Evaluate looks up the projection in the
 * scoped context by the line's EmployeePaymentEventLineId. It returns true when the line,
 * projection or address is null, when the state is blank, or when a non-blank country maps to a
 * code other than "AU". Only after these checks is the helper consulted.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Core.Utilities;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeStateMustBeValidRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeeStateMustBeValidRule; }
        }

        public override Severity Severity
        {
            get { return Severity.RuleError; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine)
        {
            if (paySuperEventLine == null)
            {
                return true;
            }

            IPaySuperEmployeeProjection paySuperEmployeeProjection = context.GetPaySuperEmployeeProjectionById(paySuperEventLine.EmployeePaymentEventLineId);
            if (paySuperEmployeeProjection == null)
            {
                return true;
            }

            if (paySuperEmployeeProjection.Address == null)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.State))
            {
                return true;
            }

            // A missing country is treated the same as Australia, so an address with State filled
            // in and Country blank is still checked against the Australian list.
            if (!string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.Country) &&
                CountryResourceHelper.GetCountryCode(paySuperEmployeeProjection.Address.Country) != "AU")
            {
                return true;
            }

            return StatesOfAustraliaResourceHelper.IsStateValid(paySuperEmployeeProjection.Address.State);
        }
    }
}
