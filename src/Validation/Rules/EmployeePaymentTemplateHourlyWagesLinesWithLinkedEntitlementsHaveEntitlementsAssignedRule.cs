/*
 * Fails a payment template when an hourly wages line with a non-zero amount has no entitlement
 * category set, while an entitlement line in the same template uses a category linked to that
 * line's hourly wages category. Evaluate and Parameters share one search: Evaluate passes when it
 * finds nothing, and Parameters passes the found category id to the failure message.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.JalviBex.Extensions;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks to ensure that all hourly wages lines with linked entitlements have their entitlements assigned.
    /// </summary>
    public class EmployeePaymentTemplateHourlyWagesLinesWithLinkedEntitlementsHaveEntitlementsAssignedRule : ObjectRule<IEmployeePaymentTemplate>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JalviBex_EmployeePaymentTemplateLineHourlyWagesWithEntitlementHasNoEntitlementAssigned; }
        }

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentEvent)
        {
            return FindMissingCategory(context, employeePaymentEvent) == null;
        }

        /// <summary>
        /// Walks the hourly wages lines in order and returns the first matching hourly wages
        /// category id, or null. Only one offending category is reported, even if several lines
        /// qualify.
        /// </summary>
        private static int? FindMissingCategory(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentEvent)
        {
            if (employeePaymentEvent.Lines == null)
            {
                return null;
            }
            foreach (var sapiEmployeePaymentEventHourlyWagesLine in employeePaymentEvent.Lines.OfType<IEmployeePaymentTemplateHourlyWagesLine>())
            {
                // Lines with a zero amount are ignored and can never cause a failure.
                if (sapiEmployeePaymentEventHourlyWagesLine.Amount.Value != 0M)
                {
                    var entitlementPayrollCategoryId = sapiEmployeePaymentEventHourlyWagesLine.EntitlementPayrollCategoryId;
                    if (entitlementPayrollCategoryId == null)
                    {
                        var payrollCategories = context.GetPayrollCategories();
                        // Looks up the category of each entitlement line and checks whether its
                        // linked hourly wages ids include this line's category. For example, an
                        // entitlement category linked to ids 5 and 8 flags an unassigned hourly
                        // line with category 8.
                        if (employeePaymentEvent.Lines
                            .OfType<IEmployeePaymentTemplateEntitlementLine>()
                            .Select(employeePaymentEventEntitlementLine => payrollCategories[employeePaymentEventEntitlementLine.EntitlementPayrollCategoryId])
                            .Any(pc => pc.LinkedHourlyWagesPayrollCategoryIds.Contains(sapiEmployeePaymentEventHourlyWagesLine.HourlyWagesPayrollCategoryId)))
                        {
                            return sapiEmployeePaymentEventHourlyWagesLine.HourlyWagesPayrollCategoryId;
                        }
                    }
                }
            }
            return null;
        }

        public override IEnumerable<object> Parameters(IScopedDictionary context, IEmployeePaymentTemplate instance)
        {
            // Without a context or a template there is nothing to search, so no parameters are
            // produced.
            if (context == null || instance == null)
            {
                return Enumerable.Empty<object>();
            }

            var result = FindMissingCategory(context, instance);
            if (result != null)
            {
                return new object[] { result.Value };
            }

            return base.Parameters(context, instance);
        }
    }
}
