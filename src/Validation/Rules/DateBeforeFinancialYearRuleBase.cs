using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Core.Security;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	/// <summary>
	/// Base for date rules whose severity and failure code depend on whether any of the current
	/// login's roles allows unrestricted back dating.
	/// </summary>
	public abstract class DateBeforeFinancialYearRuleBase<TEntity> : PropertyRule<DateTime>
    {
	    public override Severity Severity => _severity;

	    public override ValidationCodes DefaultFailureCode => _failureCode;

	    /// <summary>
	    /// Must run before Severity or DefaultFailureCode is read, because both return the fields
	    /// set here.
	    /// </summary>
	    protected void SetDateOccurredErrorCodeBaseOnEntitlement(IScopedDictionary context)
	    {
			var roleIds = context.GetCurrentLoginRoleEntitlement().Select(s => s.RoleId).Distinct();
	        // The first role with the entitlement wins and the rule becomes a message; only when
	        // no role has it does it become a hard error.
	        foreach (var roleId in roleIds)
	        {
		        var entitlements = GetEntitlementsForRole(context, roleId);
				//If role has Actions.Administration_UnrestrictedBackDating, we only need to show a MESSAGE so user know the
				//back / forward dating.
				if (entitlements.HasEntitlement(SystemEntitlementId.Actions_AdministrationUnrestrictedBackDating))
				{
					_severity = Severity.Message;
					_failureCode = ValidationCodes.DateBeforeLastFinYearOrAfterCurrentFinYear;
					return;
				}
	        }

	        //if the role doesn't have Actions.Administration_UnrestrictedBackDating, we show an ERROR.
	        _severity = Severity.ErrorHard;
	        _failureCode = ValidationCodes.DateBeforeLastOrCurrFinYear;
	    }

	    /// <summary>
	    /// Builds a role's effective entitlements from its system defaults plus the adds and
	    /// removes recorded for that role.
	    /// </summary>
	    private IEnumerable<IEntitlement> GetEntitlementsForRole(IScopedDictionary context, int roleId)
	    {
		    // Get entitlements for current role only.  Ignore any entitlement delta that the user may have beyond this role
		    // compared to the default entitlements for this role.
		    var defaultEntitlements = DefaultRoleEntitlements.GetSystemEntitlement((SystemRoleId) roleId);
		    // Rows with DeltaToggle set are additions to the defaults; the rest are removals.
		    var roleEntitlements = context.GetCurrentLoginRoleEntitlement().Where(a => a.RoleId == roleId).ToList();
		    var entitlementDelta = new EntitlementDelta
		    {
			    Adds = roleEntitlements
				    .Where(p => p.DeltaToggle)
				    .Select(a => new Entitlement
				    {
					    SystemEntitlement = (SystemEntitlementId) a.EntitlementId,
						IsReadOnly =a.IsReadOnly
				    })
				    .Cast<IEntitlement>()
				    .ToArray(),
		        Removes = roleEntitlements
				    .Where(p => !p.DeltaToggle)
				    .Select(a => (SystemEntitlementId) a.EntitlementId)
				    .ToArray()
		    };

		    var calculator = new EntitlementDeltaCalculator();
			 // Calculate the entitlements on the role
		    var roleEffectiveEntitlements = calculator.ApplyDeltaToDefaults(defaultEntitlements, entitlementDelta).ToList();
		    return roleEffectiveEntitlements;
	    }

		/// <summary>
		/// Until SetDateOccurredErrorCodeBaseOnEntitlement runs, the rule reports the lenient
		/// message severity and code.
		/// </summary>
		private Severity _severity = Severity.Message;
		private ValidationCodes _failureCode = ValidationCodes.DateBeforeLastFinYearOrAfterCurrentFinYear;
	}
}
