/*
 * Fails a payment template when any of its lines names a payroll category id that the validation
 * context cannot find. A shared private search returns the first unknown id, or null. Evaluate
 * passes on null, and Parameters reports the id so the failure message can name it. A null
 * template or a null line list passes.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.JalviBex.Extensions;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmployeePaymentTemplateLinePayrollCategoryExistsRule : ObjectRule<IEmployeePaymentTemplate>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JalviBex_EmployeePaymentTemplateLinePayrollCategoryDoesNotExist; }
        }

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate instance)
        {
            return FindFirstInvalidPayrollCategoryId(context, instance) == null;
        }

        private static int? FindFirstInvalidPayrollCategoryId(IScopedDictionary context, IEmployeePaymentTemplate instance)
        {
            if (instance == null)
            {
                return null;
            }

            if (instance.Lines == null)
            {
                return null;
            }

            foreach (var line in instance.Lines)
            {
                // Lines that carry no category id are not checked, so they never cause a failure.
                var payrollCategoryId = line.GetPayrollCategoryIdFromEmployeePaymentTemplateLine();
                if (payrollCategoryId == null)
                {
                    continue;
                }

                var category = context.GetPayrollCategoryById<IPayrollCategoryValidationProjection>(payrollCategoryId);
                if (category == null)
                {
                    // The search stops at the first missing category: with lines for ids 3, 99 and
                    // 42, where 99 and 42 are unknown, only 99 is reported.
                    return payrollCategoryId;
                }
            }

            return null;
        }

        public override IEnumerable<object> Parameters(IScopedDictionary context, IEmployeePaymentTemplate instance)
        {
            // Null inputs yield no parameters, and the search does not run.
            if (context == null || instance == null)
            {
                return Enumerable.Empty<object>();
            }

            var firstInvalidPayrollCategory = FindFirstInvalidPayrollCategoryId(context, instance);

            if (firstInvalidPayrollCategory != null)
            {
                return new object[] { firstInvalidPayrollCategory.Value };
            }

            return base.Parameters(context, instance);
        }
    }
}
