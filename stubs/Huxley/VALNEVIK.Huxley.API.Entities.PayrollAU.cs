// Stand-in for the platform's payroll entity interfaces (VALNEVIK.Huxley.API.Entities.PayrollAU).
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.AuditHistory;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    public interface IEmployeePaymentTemplate : IAggregateRoot
    {
        int EmployeeId { get; set; }
        int? CategoryId { get; set; }
        PaymentMethodEmployee PaymentMethod { get; set; }
        IList<IEmployeePaymentTemplateLineBase> Lines { get; set; }
        IDictionary<int, IEmployeePaymentTemplateAllocation> EmployeePaymentTemplateAllocations { get; set; }
        IList<IPayRunTimeAllocationData> TimeAllocationData { get; set; }
        string Address { get; set; }
        string Memo { get; set; }
        int DeliveryStatus { get; set; }
        string TransactionNumber { get; set; }
        /// <summary>The employment termination payment code (an ATO ETP code letter), when set.</summary>
        char? EtpReason { get; set; }
    }

    public interface IEmployeePaymentTemplateAllocation : IBusinessObject
    {
        AllocationType AllocationType { get; set; }
        decimal AllocationAmount { get; set; }
        IBankingDetails BankingDetails { get; set; }
    }

    /// <summary>Hours from a timesheet that a template pays.</summary>
    public interface IPayRunTimeAllocationData
    {
    }

    public interface IEmployeePaymentTemplateLineBase : IBusinessObject
    {
    }

    public interface IEmployeePaymentTemplateFinancialLineJobAllocation : IBusinessObject
    {
        int JobId { get; set; }
    }

    public interface IEmployeePaymentTemplateFinancialLine : IEmployeePaymentTemplateLineBase
    {
        int? AccountId { get; set; }
        IAmount Amount { get; set; }
        IList<IEmployeePaymentTemplateFinancialLineJobAllocation> JobAllocationList { get; set; }
    }

    public interface IEmployeePaymentTemplateHourlyLine : IEmployeePaymentTemplateLineBase
    {
        DateTime? StartDate { get; set; }
        DateTime? EndDate { get; set; }
    }

    public interface IEmployeePaymentTemplateFinancialAndHourlyLine : IEmployeePaymentTemplateFinancialLine
    {
        DateTime? StartDate { get; set; }
        DateTime? EndDate { get; set; }
    }

    /// <summary>A salary (wages) line.</summary>
    public interface IEmployeePaymentTemplateLine : IEmployeePaymentTemplateFinancialLine
    {
        int PayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentTemplateHourlyWagesLine : IEmployeePaymentTemplateFinancialAndHourlyLine
    {
        int HourlyWagesPayrollCategoryId { get; set; }
        int? EntitlementPayrollCategoryId { get; set; }
        decimal Hours { get; set; }
        string Notes { get; set; }
    }

    public interface IEmployeePaymentTemplateEntitlementLine : IEmployeePaymentTemplateHourlyLine
    {
        int EntitlementPayrollCategoryId { get; set; }
        decimal Hours { get; set; }
    }

    public interface IEmployeePaymentTemplateDeductionLine : IEmployeePaymentTemplateFinancialLine
    {
        int DeductionPayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentTemplateExpenseLine : IEmployeePaymentTemplateFinancialLine
    {
        int ExpensePayrollCategoryId { get; set; }
        int? ExpenseAccountId { get; set; }
    }

    public interface IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine : IEmployeePaymentTemplateFinancialLine
    {
        int SuperannuationDeductionBeforeTaxPayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine : IEmployeePaymentTemplateFinancialLine
    {
        int SuperannuationDeductionAfterTaxPayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentTemplateSuperannuationExpenseLine : IEmployeePaymentTemplateFinancialLine
    {
        int SuperannuationExpensePayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentTemplateTaxLine : IEmployeePaymentTemplateFinancialLine
    {
        int TaxPayrollCategoryId { get; set; }
    }

    /// <summary>A pay run being processed.</summary>
    public interface IPayRun
    {
        DateTime PaymentDate { get; set; }
    }

    /// <summary>How a deduction, expense or superannuation category limits its amount.</summary>
    public enum PayrollCategoryLimitType
    {
        NoLimit,
        /// <summary>A percentage of the gross wages of the pay.</summary>
        Percentage,
        /// <summary>An amount per limit period.</summary>
        Amount,
    }

    /// <summary>A payment of employees' super liabilities out of a cash account.</summary>
    public interface IPaySuperannuationEvent : IBaseTransferEvent
    {
        DateTime DatedFrom { get; set; }
        DateTime DatedTo { get; set; }
        IList<IPaySuperannuationEventLine> Lines { get; set; }
    }

    /// <summary>One paid super liability: a line of an employee's pay.</summary>
    public interface IPaySuperannuationEventLine : IBusinessObject
    {
        int? AccountId { get; set; }
        int EmployeePaymentEventId { get; set; }
        int EmployeePaymentEventLineId { get; set; }
        int SuperannuationFundId { get; set; }
        bool IsReversal { get; set; }
        IAmount Amount { get; set; }
        DateTime PayPeriodStart { get; set; }
        DateTime PayPeriodEnd { get; set; }
    }

    /// <summary>
    /// The fund types, as the number <see cref="ISuperannuationFund.FundType"/> holds.
    /// </summary>
    public static class SuperannuationFundType
    {
        /// <summary>A fund regulated by APRA, known to the super clearing service by its product (USI).</summary>
        public const int APRA = 0;

        /// <summary>A self-managed fund: it has its own ABN, electronic service address and bank account.</summary>
        public const int Fund = 1;

        /// <summary>The same number as <see cref="Fund"/>, as the super clearing service's registrations name it.</summary>
        public const int SMSF = Fund;
    }

    public interface ISuperannuationFund : IAggregateRoot
    {
        string Description { get; set; }
        string EmployerMembershipNumber { get; set; }
        string ContactPhoneNumber { get; set; }
        string Website { get; set; }
        int FundType { get; set; }
        bool IsPaySuperFund { get; set; }
        string SuperProductId { get; set; }
        string SuperProductName { get; set; }

        [Auditable]
        string SuperProductAbn { get; set; }

        [Auditable]
        string ElectronicServiceAddress { get; set; }

        [Auditable]
        string BankNumber { get; set; }

        [Auditable]
        string AccountNumber { get; set; }
    }

    /// <summary>A fund product the super clearing service pays into.</summary>
    public interface ISuperannuationProduct
    {
        string SuperFundIdentifier { get; set; }
        string SuperannuationProductId { get; set; }
        string SuperannuationProductName { get; set; }
        string SuperannuationProductAbn { get; set; }
    }

    /// <summary>An electronic service address (the message gateway a self-managed fund receives through).</summary>
    public interface IElectronicServiceAddress
    {
        string Alias { get; set; }
    }

    public enum PayrollCategoryType
    {
        Wage,
        DeductionCategory,
        EntitlementCategory,
        ExpenseCategory,
        HourlyWagesCategory,
        SuperannuationDeductionAfterTaxCategory,
        SuperannuationDeductionBeforeTaxCategory,
        SuperannuationExpenseCategory,
        TaxCategory,
        P_SuperannuationMandatoryEmployerContribution,
        P_SuperannuationVoluntaryEmployerContribution,
        P_SuperannuationVoluntaryEmployeeContribution,
        Deduction,
        Expense,
        SuperannuationDeductionBeforeTax,
        SuperannuationDeductionAfterTax,
        SuperannuationExpense,
    }
}

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    public interface IEmployeePaymentEvent : IAggregateRoot
    {
        int? AccountId { get; set; }
        string EventId { get; set; }
        IList<IEmployeePaymentEventLineBase> Lines { get; set; }
    }

    public interface IEmployeePaymentEventLineBase
    {
    }

    public interface IEmployeePaymentEventAllocation : IBusinessObject
    {
        AllocationType AllocationType { get; set; }
        decimal AllocationAmount { get; set; }
    }

    public interface IEmployeePaymentEventLineJobAllocation : IBusinessObject
    {
        int JobId { get; set; }
    }

    public interface IEmployeePaymentEventFinancialLine : IEmployeePaymentEventLineBase
    {
        decimal? Amount { get; set; }
        IList<IEmployeePaymentEventLineJobAllocation> JobAllocationList { get; set; }
    }

    public interface IEmployeePaymentEventHourlyLine : IEmployeePaymentEventLineBase
    {
        decimal Hours { get; set; }
    }

    /// <summary>Hourly wages: paid money for hours worked.</summary>
    public interface IEmployeePaymentEventHourlyWagesLine : IEmployeePaymentEventHourlyLine, IEmployeePaymentEventFinancialLine
    {
        int HourlyWagesPayrollCategoryId { get; set; }
        int? EntitlementPayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentEventLine : IEmployeePaymentEventFinancialLine
    {
        int PayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentEventDeductionLine : IEmployeePaymentEventFinancialLine
    {
        int DeductionPayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentEventExpenseLine : IEmployeePaymentEventFinancialLine
    {
        int ExpensePayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentEventTaxLine : IEmployeePaymentEventFinancialLine
    {
        int TaxPayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine : IEmployeePaymentEventFinancialLine
    {
        int SuperannuationDeductionBeforeTaxPayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentEventSuperannuationDeductionAfterTaxLine : IEmployeePaymentEventFinancialLine
    {
        int SuperannuationDeductionAfterTaxPayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentEventSuperannuationExpenseLine : IEmployeePaymentEventFinancialLine
    {
        int SuperannuationExpensePayrollCategoryId { get; set; }
    }

    public interface IEmployeePaymentEventEntitlementLine : IEmployeePaymentEventLineBase
    {
        int EntitlementPayrollCategoryId { get; set; }
        decimal Hours { get; set; }
    }
}
