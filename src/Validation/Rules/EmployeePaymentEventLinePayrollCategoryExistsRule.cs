/*
 * Fails an employee payment event when any line refers to a payroll category id that the context
 * cannot find. Evaluate and Parameters both call FindFirstInvalidPayrollCategoryId, which scans
 * the lines in order and returns the first id whose lookup returns null, so the failure reports
 * that id. A null event, a null line list, and lines without a category id all pass.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.JalviBex.Extensions;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmployeePaymentEventLinePayrollCategoryExistsRule : ObjectRule<ISAPIEmployeePaymentEvent> 
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.EmployeePaymentEventLinePayrollCategoryMustExist;

        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent instance)
        {
            return !FindFirstInvalidPayrollCategoryId(context, instance).HasValue;
        }

        private static int? FindFirstInvalidPayrollCategoryId(IScopedDictionary context, ISAPIEmployeePaymentEvent instance)
        {
            if (instance == null)
                return null;

            if (instance.Lines == null)
                return null;

            // Only the first unknown id is returned; later unknown ids on the same event are not
            // reported.
            foreach (IEmployeePaymentEventLineBase line in instance.Lines)
            {
                var payrollCategoryId = line.GetPayrollCategoryIdFromEmployeePaymentEventLine();
                // Lines whose category id helper returns null have no category to check and are
                // skipped.
                if (payrollCategoryId.HasValue && context.GetPayrollCategoryById<IPayrollCategoryValidationProjection>(payrollCategoryId) == null)
                    return payrollCategoryId;
            }

            return null;
        }

        public override IEnumerable<object> Parameters(IScopedDictionary context, ISAPIEmployeePaymentEvent instance)
        {
            if (context == null || instance == null)
                return Enumerable.Empty<object>();

            var payrollCategoryId = FindFirstInvalidPayrollCategoryId(context, instance);

            // For example, if the lines carry ids 4 and 9 and only 9 is missing, the parameter is
            // 9; if none is missing, the base parameters are used.
            if (payrollCategoryId.HasValue)
                return new object[] {payrollCategoryId.Value};

            return base.Parameters(context, instance);
        }
    }
}
