// Stand-in for the platform's payroll entity interfaces (VALNEVIK.Huxley.API.Entities.PayrollAU).
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.AuditHistory;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums.Payroll;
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
        DocumentAction DeliveryStatus { get; set; }
        bool ChequeAlreadyPrinted { get; set; }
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

    /// <summary>Hours from a timesheet (or an activity slip) that a template pays.</summary>
    public interface IPayRunTimeAllocationData
    {
        int? TimeSheetId { get; set; }
        int? ActivitySlipId { get; set; }
        decimal HoursPaid { get; set; }
    }

    public interface IEmployeePaymentTemplateLineBase : IBusinessObject
    {
    }

    public interface IEmployeePaymentTemplateFinancialLineJobAllocation : IBusinessObject
    {
        int JobId { get; set; }
        IMutableAmount Amount { get; set; }
    }

    public interface IEmployeePaymentTemplateFinancialLine : IEmployeePaymentTemplateLineBase
    {
        int? AccountId { get; set; }
        IMutableAmount Amount { get; set; }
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
        decimal AmendedAmount { get; set; }
    }

    public interface IEmployeePaymentTemplateHourlyWagesLine : IEmployeePaymentTemplateFinancialAndHourlyLine
    {
        int HourlyWagesPayrollCategoryId { get; set; }
        int? EntitlementPayrollCategoryId { get; set; }
        decimal Hours { get; set; }
        string Notes { get; set; }
        decimal? Rate { get; set; }
        decimal AmendedHours { get; set; }
        decimal AmendedAmount { get; set; }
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
        int? ExpenseAccountId { get; set; }
    }

    public interface IEmployeePaymentTemplateTaxLine : IEmployeePaymentTemplateFinancialLine
    {
        int TaxPayrollCategoryId { get; set; }
    }

    /// <summary>A pay run being processed.</summary>
    public interface IPayRun
    {
        DateTime PaymentDate { get; set; }
        DateTime PayPeriodStart { get; set; }
        DateTime PayPeriodEnd { get; set; }
        /// <summary>How many pay periods of standard pay the run pays.</summary>
        decimal StandardPayPeriod { get; set; }
        /// <summary>How many further pay periods of leave the run pays in advance.</summary>
        decimal LeaveInAdvancePeriod { get; set; }
        EmployeePaymentFrequency PaymentFrequency { get; set; }
        bool IncludeStandardPay { get; set; }
        /// <summary>Why the employment ends, for a final pay.</summary>
        TerminationReason? TerminationReason { get; set; }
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
    public interface IPaySuperannuationEvent : IBaseTransferEvent, IFinanciallyChangeableEvent
    {
        DateTime DatedFrom { get; set; }
        DateTime DatedTo { get; set; }
        IList<IPaySuperannuationEventLine> Lines { get; set; }
    }

    /// <summary>One paid super liability: a line of an employee's pay.</summary>
    public interface IPaySuperannuationEventLine : IBusinessObject
    {
        int LineNumber { get; set; }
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

    /// <summary>
    /// The kind of a payroll category, with the names the registers of employees' pays file
    /// their activity under (<c>...Category</c>) and the other names the code reads. The Single
    /// Touch Payroll code names the same kinds its own ways; those names are the same values
    /// (wages are earnings, super deductions are before tax unless said after, a super expense
    /// is the category that calculates on others), so one category reads alike everywhere.
    /// </summary>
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
        Entitlement,
        Tax,
        Superannuation,
        Reimbursement,
        Allowance,
        Bonus,
        Marker,
        Header,
        CalculatedCategories,
        Rules,
        Earnings = Wage,
        EarningsHourly = Wage,
        StandardEarningsAndExpenses = Wage,
        Deductions = Deduction,
        TaxTable = Tax,
        Taxes = Tax,
        EmployerSuper = Superannuation,
        SuperannuationDeduction = SuperannuationDeductionBeforeTax,
        SuperannuationDeductions = SuperannuationDeductionBeforeTax,
        SuperannuationDeductionBefore = SuperannuationDeductionBeforeTax,
        SuperannuationDeductionAfter = SuperannuationDeductionAfterTax,
        SuperannuationExpenses = SuperannuationExpense,
        SuperExpense = SuperannuationExpense,
        Calculation = SuperannuationExpense,
    }

    /// <summary>What a super expense category is worked out on (3: the employee's qualifying earnings).</summary>
    public enum SuperannuationContributionBasis
    {
        ByQualifyingEarnings = 3,
    }

    /// <summary>An employee's payroll details, to which payroll categories are added as lines.</summary>
    public interface IEmployeePayrollDetails : IAggregateRoot
    {
    }

    /// <summary>A line of an employee's standard pay.</summary>
    public interface IEmployeePayrollDetailsLineBase
    {
    }

    /// <summary>A salary line: its amount is paid each pay period.</summary>
    public interface IEmployeePayrollDetailsWagesLine : IEmployeePayrollDetailsLineBase
    {
        int WagesPayrollCategoryId { get; set; }
        decimal? Amount { get; set; }
        int? JobId { get; set; }
    }

    /// <summary>An hourly wages line: its hours and amount are paid each pay period.</summary>
    public interface IEmployeePayrollDetailsHourlyWagesLine : IEmployeePayrollDetailsLineBase
    {
        int HourlyWagesPayrollCategoryId { get; set; }
        decimal? Hours { get; set; }
        decimal? Amount { get; set; }
        int? JobId { get; set; }
    }

    /// <summary>A deduction worked out from its payroll category.</summary>
    public interface IEmployeePayrollDetailsDeductionLine : IEmployeePayrollDetailsLineBase
    {
        int DeductionPayrollCategoryId { get; set; }
        int? JobId { get; set; }
    }

    /// <summary>A deduction of a fixed amount each pay period.</summary>
    public interface IEmployeePayrollDetailsUserDefinedDeductionLine : IEmployeePayrollDetailsLineBase
    {
        int DeductionPayrollCategoryId { get; set; }
        decimal? Amount { get; set; }
        int? JobId { get; set; }
    }

    public interface IEmployeePayrollDetailsExpenseLine : IEmployeePayrollDetailsLineBase
    {
        int ExpensePayrollCategoryId { get; set; }
        int? JobId { get; set; }
    }

    public interface IEmployeePayrollDetailsSuperannuationExpenseLine : IEmployeePayrollDetailsLineBase
    {
        int SuperannuationExpensePayrollCategoryId { get; set; }
        int? JobId { get; set; }
    }

    public interface IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine : IEmployeePayrollDetailsLineBase
    {
        int SuperannuationExpensePayrollCategoryId { get; set; }
        decimal? Amount { get; set; }
        int? JobId { get; set; }
    }

    public interface IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine : IEmployeePayrollDetailsLineBase
    {
        int SuperannuationDeductionBeforeTaxPayrollCategoryId { get; set; }
        int? JobId { get; set; }
    }

    public interface IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine : IEmployeePayrollDetailsLineBase
    {
        int SuperannuationDeductionBeforeTaxPayrollCategoryId { get; set; }
        decimal? Amount { get; set; }
        int? JobId { get; set; }
    }

    public interface IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine : IEmployeePayrollDetailsLineBase
    {
        int SuperannuationDeductionAfterTaxPayrollCategoryId { get; set; }
        int? JobId { get; set; }
    }

    public interface IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine : IEmployeePayrollDetailsLineBase
    {
        int SuperannuationDeductionAfterTaxPayrollCategoryId { get; set; }
        decimal? Amount { get; set; }
        int? JobId { get; set; }
    }

    /// <summary>An entitlement (leave) accrued as its payroll category works it out.</summary>
    public interface IEmployeePayrollDetailsEntitlementLine : IEmployeePayrollDetailsLineBase
    {
        int EntitlementPayrollCategoryId { get; set; }
    }

    /// <summary>An entitlement accruing fixed hours each pay period.</summary>
    public interface IEmployeePayrollDetailsUserDefinedEntitlementLine : IEmployeePayrollDetailsLineBase
    {
        int EntitlementPayrollCategoryId { get; set; }
        decimal? Hours { get; set; }
    }

    public interface IEmployeePayrollDetailsTaxLine : IEmployeePayrollDetailsLineBase
    {
        int TaxPayrollCategoryId { get; set; }
        int? JobId { get; set; }
    }

    /// <summary>The Single Touch Payroll record of a pay, made when it is recorded.</summary>
    public interface IEmployeePayEvent
    {
        Guid PayrunId { get; set; }
        DateTime CreationDate { get; set; }
        DateTime? ProcessDate { get; set; }
        string EventType { get; set; }
        bool IsAdjustment { get; set; }
        decimal? FinalPayNormalGrossPay { get; set; }
        /// <summary>The recorded pay this record reports.</summary>
        IEmployeePaymentEvent EmployeePaymentEvent { get; set; }
    }
}

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A pay to one employee (the card <c>CardId</c>) for a pay period, paid from <c>AccountId</c>
    /// and split across the employee's bank accounts by its allocations.
    /// </summary>
    public interface IEmployeePaymentEvent : IBaseTransferEvent
    {
        int? CardId { get; set; }
        DateTime? PayPeriodStart { get; set; }
        DateTime? PayPeriodEnd { get; set; }
        IList<IEmployeePaymentEventLineBase> Lines { get; set; }
        IDictionary<int, IEmployeePaymentEventAllocation> EmployeePaymentEventAllocations { get; set; }
        /// <summary>The pay's unique id, once it has one.</summary>
        Guid? UID { get; set; }
        /// <summary>The employment termination payment code (an ATO ETP code letter), when set.</summary>
        char? EtpReason { get; set; }
    }

    public interface IEmployeePaymentEventLineBase : IBusinessObject
    {
    }

    /// <summary>A share of a pay paid into one bank account: a percentage or an amount; <c>CalculatedAmount</c> is what it came to.</summary>
    public interface IEmployeePaymentEventAllocation : IBusinessObject
    {
        AllocationType AllocationType { get; set; }
        decimal AllocationAmount { get; set; }
        decimal CalculatedAmount { get; set; }
        IBankingDetails BankingDetails { get; set; }
    }

    public interface IEmployeePaymentEventFinancialLineJobAllocation : IBusinessObject
    {
        int JobId { get; set; }
        IMutableAmount Amount { get; set; }
        bool IsReimbursed { get; set; }
    }

    public interface IEmployeePaymentEventFinancialLine : IEmployeePaymentEventLineBase
    {
        int? AccountId { get; set; }
        IMutableAmount Amount { get; set; }
        IList<IEmployeePaymentEventFinancialLineJobAllocation> JobAllocationList { get; set; }
    }

    public interface IEmployeePaymentEventHourlyLine : IEmployeePaymentEventLineBase
    {
        decimal Hours { get; set; }
        DateTime? StartDate { get; set; }
        DateTime? EndDate { get; set; }
    }

    /// <summary>A line that pays money for hours.</summary>
    public interface IEmployeePaymentEventFinancialAndHourlyLine : IEmployeePaymentEventFinancialLine, IEmployeePaymentEventHourlyLine
    {
    }

    /// <summary>Hourly wages: paid money for hours worked.</summary>
    public interface IEmployeePaymentEventHourlyWagesLine : IEmployeePaymentEventFinancialAndHourlyLine
    {
        int HourlyWagesPayrollCategoryId { get; set; }
        int? EntitlementPayrollCategoryId { get; set; }
        string Notes { get; set; }
    }

    /// <summary>A salary (wages) line.</summary>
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
        int? ExpenseAccountId { get; set; }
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
        int? ExpenseAccountId { get; set; }
    }

    /// <summary>Hours of an entitlement (leave) taken in a pay.</summary>
    public interface IEmployeePaymentEventEntitlementLine : IEmployeePaymentEventHourlyLine
    {
        int EntitlementPayrollCategoryId { get; set; }
    }
}
