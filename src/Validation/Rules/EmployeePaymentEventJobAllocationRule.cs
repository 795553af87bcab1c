/*
 * Raises a confirm-level failure when an employee payment event has a non-zero financial line with
 * no job allocation. This happens only when the company preference to warn about transactions
 * without a job is on. Evaluate returns false at the first such line and true otherwise.
 * Parameters supplies the event's card id as the failure parameter.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmployeePaymentEventJobAllocationRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override Severity Severity => Severity.Confirm;

        public override ValidationCodes DefaultFailureCode => ValidationCodes.EmployeePaymentEventMissingJobAllocationInEmployeePaymentEvent;

        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent instance)
        {
            // An event with no lines passes before company preferences are even read.
            if (instance.Lines.IsEmpty())
            {
                return true;
            }

            ICompanyPreferencesValidationProjection companyPreferences = context.GetCompanyPreferences<ICompanyPreferencesValidationProjection>();

            if (!companyPreferences.WarnTransactionNoJobAssigned)
            {
                return true;
            }

            foreach (var line in instance.Lines.OfType<IEmployeePaymentEventFinancialLine>())
            {
                // Zero-amount lines need no job, so a line of 0.00 is skipped, while a line of
                // 0.01 with no allocations fails the whole event.
                if (line.Amount.Value == 0)
                {
                    continue;
                }

                var jobAllocationList = line.JobAllocationList;

                // A null list and an empty list both count as a missing allocation.
                if (jobAllocationList != null && jobAllocationList.Count > 0)
                {
                    continue;
                }

                return false;
            }

            return true;
        }

        public override IEnumerable<object> Parameters(IScopedDictionary context, ISAPIEmployeePaymentEvent instance)
        {
            // When the event is null, the base class's parameters are used instead of a card id.
            return instance == null ? base.Parameters(context, null) : new object[] {instance.CardId};
        }
    }
}
