/*
 * Fails an employee payment template when any financial line allocates to a header job. Each
 * allocation's JobId is looked up through the context, and the first header job found ends the
 * check with false.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class JobsLinkedWithEmployeePaymentTemplateFinancialLinesMustBeDetailRule : ObjectRule<IEmployeePaymentTemplate>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.EmployeePaymentTemplateFinancialLinesWithJobMustBeDetail;

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            // A template without lines passes, and the OfType filter ignores lines that are not
            // financial lines.
            if (employeePaymentTemplate.Lines == null)
                return true;

            foreach (var templateFinancialLine in employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateFinancialLine>())
            {
                if (templateFinancialLine.JobAllocationList != null)
                {
                    foreach (IEmployeePaymentTemplateFinancialLineJobAllocation allocation in templateFinancialLine.JobAllocationList)
                    {
                        IJobValidationProjection job = context.GetJobById<IJobValidationProjection>(allocation.JobId);
                        // A job id that cannot be found is not a failure here; only jobs that are
                        // found and are headers fail.
                        if (job != null && job.IsHeader)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
