// Stand-in for the platform's read projections (VALNEVIK.Huxley.API.Projections): the read-only views
// of company-file records that the rules and services query.
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.Projections
{
    public interface IProjection
    {
        int Id { get; }
    }

    public interface IAccountValidationProjection : IProjection
    {
        bool IsHeader { get; }
        string Identifier { get; }
        string Name { get; }
        AccountType AccountType { get; }
        SubAccountType SubType { get; }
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
        bool WarnDuplicateCheque { get; }
    }

    public interface IAccountingPropertiesValidationProjection : IProjection
    {
        DateTime ConvertDate { get; }
        DateTime StartOfFinancialYear { get; }
        int CurrentFiscalYear { get; }
        int LastFiscalMonth { get; }
        DateTime? LastRolloverDate { get; }
        DateTime? RolloverReversalDate { get; }
    }

    /// <summary>One entitlement row of a role the current login holds.</summary>
    public interface ILoginRoleEntitlementProjection
    {
        int RoleId { get; }
        int EntitlementId { get; }
        bool DeltaToggle { get; }
        bool IsReadOnly { get; }
    }

    public interface IAccountProjection : IProjection
    {
        decimal? OpeningBalance { get; }
    }

    public interface IUserPreferencesValidationProjection
    {
        bool WarnBeforeRecordingPostDatedTransactions { get; }
    }

    public interface IPayrollCategoryProjection : IProjection
    {
        PayrollCategoryType Type { get; }
    }

    public interface IInventoryPoolProjection : IProjection
    {
        InventoryPoolType PoolType { get; }
        bool IsClosed { get; }
    }

    /// <summary>
    /// A super liability line of a pay: <see cref="IProjection.Id"/> is the employee payment event
    /// line's id.
    /// </summary>
    public interface IPaySuperSummaryProjection : IProjection
    {
        int CardId { get; }
        int PayrollCategoryId { get; }
        int SuperannuationFundId { get; }
        int FundType { get; }
        string SuperProductName { get; }
        bool IsLiabilityPaid { get; }
    }

    /// <summary>
    /// The employee behind a super liability line, with the details a super payment sends:
    /// <see cref="IProjection.Id"/> is the employee payment event line's id.
    /// </summary>
    public interface IPaySuperEmployeeProjection : IProjection
    {
        int CardId { get; }
        string CardIdentifier { get; }
        string FirstName { get; }
        string LastName { get; }
        DateTime? DateOfBirth { get; }
        string TaxFileNumber { get; }
        IAddress Address { get; }
        string SuperProductId { get; }
        SuperannuationContributionBasis PayrollContributionsBasis { get; }
    }
}
