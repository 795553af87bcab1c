/*
 * Fails a payment template whose percentage allocations total more than 100; a null allocation
 * list passes.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Resources;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class TotalPercentagePaymentTemplateRule : ObjectRule<IEmployeePaymentTemplate>
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EmployeePaymentTemplateTotalPercentageInvalid;

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate template)
        {
            if(template.EmployeePaymentTemplateAllocations == null)
            {
                return true;
            }

            // Only Percentage allocations are summed, and the bound is inclusive: 70 and 30 pass,
            // while 70 and 31 fail.
            return template
                    .EmployeePaymentTemplateAllocations
                    .Select(a => a.Value)
                    .Where(a => a.AllocationType == AllocationType.Percentage)
                    .Sum(a => a.AllocationAmount) <= 100;
        }
    }
}
