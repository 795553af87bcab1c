// Stand-in for the platform's read projections (VALNEVIK.Huxley.API.Projections): the read-only views
// of company-file records that the rules and services query.
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Projections
{
    public interface IProjection
    {
        int Id { get; }
    }

    public interface IAccountValidationProjection : IProjection
    {
        bool IsHeader { get; }
    }

    public interface ICardValidationProjection : IProjection
    {
        CardType Type { get; }
    }

    public interface IPayrollCategoryValidationProjection : IProjection
    {
    }

    public interface ICompanyPreferencesValidationProjection : IProjection
    {
        bool LockPeriods { get; }
        DateTime? LockDate { get; }
        bool WarnTransactionNoJobAssigned { get; }
    }

    public interface IAccountingPropertiesValidationProjection : IProjection
    {
        DateTime ConvertDate { get; }
        DateTime StartOfFinancialYear { get; }
    }

    /// <summary>One entitlement row of a role the current login holds.</summary>
    public interface ILoginRoleEntitlementProjection
    {
        int RoleId { get; }
        int EntitlementId { get; }
        bool DeltaToggle { get; }
        bool IsReadOnly { get; }
    }
}
