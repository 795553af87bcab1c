// Stand-in for the platform's role entitlements (VALNEVIK.Huxley.Core.Security): a role's default
// entitlements, changed by the per-company deltas a login's roles carry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Core.Security
{
    public enum SystemEntitlementId
    {
        AccessEarlierYears = 1,
        Actions_AdministrationUnrestrictedBackDating = 2,
    }

    public enum SystemRoleId
    {
        Administrator = 1,
    }

    public interface IEntitlement
    {
        SystemEntitlementId SystemEntitlement { get; }
    }

    public class Entitlement : IEntitlement
    {
        public SystemEntitlementId SystemEntitlement { get; set; }
        public bool IsReadOnly { get; set; }
    }

    public class EntitlementDelta
    {
        public IEntitlement[] Adds { get; set; }
        public SystemEntitlementId[] Removes { get; set; }
    }

    public static class DefaultRoleEntitlements
    {
        /// <summary>The administrator holds every entitlement by default; other roles none.</summary>
        public static IEnumerable<IEntitlement> GetSystemEntitlement(SystemRoleId roleId) =>
            roleId != SystemRoleId.Administrator
                ? Enumerable.Empty<IEntitlement>()
                : Enum.GetValues(typeof(SystemEntitlementId)).Cast<SystemEntitlementId>().Select(a => new Entitlement { SystemEntitlement = a });
    }

    public class EntitlementDeltaCalculator
    {
        public IEnumerable<IEntitlement> ApplyDeltaToDefaults(IEnumerable<IEntitlement> defaults, EntitlementDelta delta) =>
            defaults.Where(a => !delta.Removes.Contains(a.SystemEntitlement)).Concat(delta.Adds);
    }

    public static class EntitlementExtensions
    {
        public static bool HasEntitlement(this IEnumerable<IEntitlement> entitlements, SystemEntitlementId entitlement) =>
            entitlements.Any(a => a.SystemEntitlement == entitlement);
    }
}
