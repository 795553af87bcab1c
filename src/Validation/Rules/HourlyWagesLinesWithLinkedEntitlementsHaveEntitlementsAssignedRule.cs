/*
 * Fails a payment event when an hourly wages line with a non-zero amount has no entitlement
 * category, yet an entitlement line on the same event has a category that lists that hourly
 * category as linked. FindMissingCategory runs the search and returns the first such hourly
 * category id, or null. Evaluate fails when a value comes back, and Parameters runs the same
 * search again to supply that id for the failure message.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class HourlyWagesLinesWithLinkedEntitlementsHaveEntitlementsAssignedRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.HourlyWagesLinesWithLinkedEntitlementsHaveEntitlementsAssigned;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent employeePaymentEvent)
        {
            // If the result is no null then the evaluation fails
            return !FindMissingCategory(context, employeePaymentEvent).HasValue;
        }

        // Finds an hourly wages line with linked entitlements but no entitlements assigned, and returns that hourly wages line category id. Returns a null if none are found
        private static int? FindMissingCategory(IScopedDictionary context, ISAPIEmployeePaymentEvent employeePaymentEvent)
        {
            // An event without lines has nothing to check.
            if (employeePaymentEvent.Lines == null)
            {
                return null;
            }

            foreach (var sapiEmployeePaymentEventHourlyWagesLine in employeePaymentEvent.Lines.OfType<IEmployeePaymentEventHourlyWagesLine>())
            {
                // Zero-amount lines are not checked.
                if (sapiEmployeePaymentEventHourlyWagesLine.Amount.Value != 0)
                {
                    var entitlementPayrollCategoryId = sapiEmployeePaymentEventHourlyWagesLine.EntitlementPayrollCategoryId;
                    // Lines that already name an entitlement category are fine.
                    if (!entitlementPayrollCategoryId.HasValue)
                    {
                        // Fetched inside the loop, and only for a line that needs the check.
                        var payrollCategories = context.GetPayrollCategories();
                        // Each entitlement line's category is looked up by indexer and tested for
                        // whether its linked hourly categories contain this line's category. For
                        // example, an hourly line on category 7 with no entitlement, alongside an
                        // entitlement line whose category links 7, returns 7.
                        if (employeePaymentEvent.Lines.OfType<IEmployeePaymentEventEntitlementLine>()
                            .Select(
                                employeePaymentEventEntitlementLine =>
                                    payrollCategories[employeePaymentEventEntitlementLine.EntitlementPayrollCategoryId])
                            .Any(pc => pc.LinkedHourlyWagesPayrollCategoryIds.Contains(sapiEmployeePaymentEventHourlyWagesLine.HourlyWagesPayrollCategoryId)))
                        {
                            // Returns on the first match, so only one category id is reported even
                            // if several lines qualify.
                            return sapiEmployeePaymentEventHourlyWagesLine.HourlyWagesPayrollCategoryId;
                        }
                    }
                }
            }

            return null;
        }

        public override IEnumerable<object> Parameters(IScopedDictionary context, ISAPIEmployeePaymentEvent instance)
        {
            // A null context or instance yields no parameters, and the search is not run.
            if (context == null || instance == null)
            {
                return Enumerable.Empty<object>();
            }

            // Add the name of the line in error
            var missingCategory = FindMissingCategory(context, instance);
            if (missingCategory.HasValue)
            {
                return new object[] { missingCategory.Value };
            }

            // When nothing is missing, the base class parameters are used.
            return base.Parameters(context, instance);
        }
    }
}
