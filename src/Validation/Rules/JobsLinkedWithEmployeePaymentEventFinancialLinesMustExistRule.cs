/*
 * Fails a payment event when any job allocation on its financial lines points to a job id that the
 * validation context cannot find. Lines of other kinds, and financial lines with no allocation
 * list, are not checked. An event with no lines passes.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks to ensure that all jobs linked with EmployeePaymentEvent financial lines exist.
    /// </summary>
    public class JobsLinkedWithEmployeePaymentEventFinancialLinesMustExistRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.JalviBex_EmployeePaymentEventJobNotFound;
            }
        }

        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent employeePaymentEvent)
        {
            if (employeePaymentEvent.Lines == null)
            {
                return true;
            }

            foreach (var line in employeePaymentEvent.Lines.OfType<IEmployeePaymentEventFinancialLine>())
            {
                if (line.JobAllocationList == null)
                {
                    continue;
                }

                // Any stops at the first unknown job, so the remaining allocations are not looked
                // up. One missing job on any line fails the whole event.
                var existAnyNotExistingJob = line.JobAllocationList
                    .Any(a => context.GetJobById<IJobValidationProjection>(a.JobId) == null);

                if (existAnyNotExistingJob)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
