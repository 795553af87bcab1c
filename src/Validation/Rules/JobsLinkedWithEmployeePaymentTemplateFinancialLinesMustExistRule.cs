/*
 * Fails a payment template when a job allocation on any financial line refers to a job that the
 * validation context cannot find. Only financial lines are examined, lines without allocations are
 * skipped, and a template with no lines passes.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks to ensure that all jobs linked with EmployeePaymentTemplate financial lines exist.
    /// </summary>
    public class JobsLinkedWithEmployeePaymentTemplateFinancialLinesMustExistRule : ObjectRule<IEmployeePaymentTemplate>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.JalviBex_EmployeePaymentTemplateJobNotFound;
            }
        }

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            if (employeePaymentTemplate.Lines == null)
            {
                return true;
            }

            foreach (var line in employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateFinancialLine>())
            {
                if (line.JobAllocationList == null)
                {
                    continue;
                }

                // Each allocation's job id is looked up in turn. The search ends at the first
                // miss, which makes the whole template fail at once without checking later lines.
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
