/*
 * Fails a business event dated earlier than one year before the start of the current financial
 * year. How serious the failure is depends on the logged-in user's role entitlements. The derived
 * rule's Evaluate compares the dates and, only when it is about to fail, calls the base check.
 * That check rewrites the fields behind Severity and DefaultFailureCode. Those fields live on the
 * rule instance, so they hold the outcome of the last failing evaluation and must be read after
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Core.Security;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public abstract class DateOccurredBeforeFinancialYearRuleBase<TEntity> : ObjectRule<TEntity> where TEntity : IBusinessEventBase
    {
        private Severity _severity = Severity.Conflict;
        private ValidationCodes _failureCode = ValidationCodes.RuleCodeDateOccurredBeforeFYPreviousAccessEntitlementConflict;

        public override Severity Severity => _severity;

        public override ValidationCodes DefaultFailureCode => _failureCode;

        protected void SetDateOccurredErrorCodeBaseOnEntitlement(IScopedDictionary context)
        {
            // Roles are tried in turn. The first role whose effective entitlements include access
            // to earlier years settles on a conflict; if no role has it, the result falls through
            // to a warning.
            foreach (var roleId in context.GetCurrentLoginRoleEntitlement().Select(a => a.RoleId).Distinct())
            {
                var entitlements = GetEntitlementsForRole(context, roleId);
                if (entitlements.HasEntitlement(SystemEntitlementId.AccessEarlierYears))
                {
                    _severity = Severity.Conflict;
                    _failureCode = ValidationCodes.RuleCodeDateOccurredBeforeFYPreviousAccessEntitlementConflict;
                    return;
                }
            }

            _severity = Severity.Warning;
            _failureCode = ValidationCodes.RuleCodeDateOccurredBeforeFYPreviousNoAccessEntitlementWarning;
        }
        private IEnumerable<IEntitlement> GetEntitlementsForRole(IScopedDictionary context, int roleId)
        {
            // Effective entitlements start from the system defaults for the role id cast to
            // SystemRoleId. Then the stored rows for that role are applied: rows with DeltaToggle
            // set are added with their read-only flag, and the rest are removed.
            var defaults = DefaultRoleEntitlements.GetSystemEntitlement((SystemRoleId)roleId);

            var allEntitlements = context.GetCurrentLoginRoleEntitlement()
                .Where(a => a.RoleId == roleId)
                .ToList();

            var delta = new EntitlementDelta
            {
                Adds = allEntitlements.Where(p => p.DeltaToggle).Select(a => new Entitlement {
                    SystemEntitlement = (SystemEntitlementId)a.EntitlementId, 
                    IsReadOnly = a.IsReadOnly
                }).ToArray<IEntitlement>(),
                
                Removes = allEntitlements.Where(p => !p.DeltaToggle).Select(
                    a => (SystemEntitlementId)a.EntitlementId).ToArray()
            };

            return new EntitlementDeltaCalculator().ApplyDeltaToDefaults(defaults, delta).ToList();
        }
    }

    public class DateOccurredBeforePreviousFinancialYearRule<TEntity> : DateOccurredBeforeFinancialYearRuleBase<TEntity> where TEntity : IBusinessEventBase
    {
        public override bool Evaluate(IScopedDictionary context, TEntity beb)
        {
            // Historical sales and purchases are not subject to the date limit.
            if (beb is ISaleEvent && ((ISaleEvent)beb).IsHistorical) return true;
            if (beb is IPurchaseEvent && ((IPurchaseEvent) beb).IsHistorical) return true;
            var accountingProperties = context.GetAccountingProperties<IAccountingPropertiesValidationProjection>();
            if (accountingProperties == null)
            {
                return true;
            }

            var financialYear = accountingProperties.StartOfFinancialYear.Date;
            var previousFinancialYear = financialYear.AddYears(-1);

            var entityDate = beb.DateOccurred.Date;
            // If the financial year starts on day D, the cutoff is D minus one year. An event on
            // the cutoff passes and one the day before fails; times of day are dropped on both
            // sides.
            if (entityDate.CompareTo(previousFinancialYear.Date) >= 0) return true;

            SetDateOccurredErrorCodeBaseOnEntitlement(context);

            return false;
        }
    }

}
