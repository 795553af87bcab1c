// Stand-in for the platform's read projections (VALNEVIK.Huxley.API.Projections): the read-only views
// of company-file records that the rules and services query.
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Entities.Notification;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Domain;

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
        /// <summary>False for an inactive card.</summary>
        bool IsVisible { get; }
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
        bool UseAlphaAccountIdentifier { get; }
        bool TrackCategories { get; }
        PreferencesUseCategoryTrackingAction RequireCategory { get; }
        bool ChangeableTransactions { get; }
        bool UseMultiCurrency { get; }
        /// <summary>Whether service sales are numbered apart from item sales.</summary>
        bool SeparateSalesIdentifiers { get; }
        DayOfWeek UseTimesheetsWeekStarts { get; }
    }

    /// <summary>
    /// The company's financial year: its conversion date, the first day of the current year, and
    /// that year and its last month (which the year end moves on).
    /// </summary>
    public interface IAccountingPropertiesProjection : IProjection
    {
        DateTime ConvertDate { get; }
        DateTime StartOfFinancialYear { get; }
        int CurrentFiscalYear { get; set; }
        int LastFiscalMonth { get; set; }
    }

    public interface IAccountingPropertiesValidationProjection : IAccountingPropertiesProjection
    {
        DateTime? LastRolloverDate { get; }
        DateTime? RolloverReversalDate { get; }
    }

    /// <summary>Which account is the default for a purpose (a setting type), as the rules read it.</summary>
    public interface IDefaultAccountSettingValidationProjection : IDefaultAccountSettingProjection
    {
    }

    public interface ITaxCodeProjection : IProjection
    {
        TaxCodeType CodeType { get; }
        double Rate { get; }
        decimal Threshold { get; }
        string RoundingMethod { get; }
        int? CollectedAccountId { get; }
        int? PaidAccountId { get; }
        string CalculationMethod { get; }
        IList<int> Children { get; }
    }

    public interface IItemProjection : IProjection
    {
        int? AssetAccountId { get; }
        int? CostOfSalesAccountId { get; }
        int? ExpenseAccountId { get; }
        int? IncomeAccountId { get; }
    }

    /// <summary>
    /// An employee's payroll details: how and how often they are paid, their tax table and the
    /// lines of their standard pay.
    /// </summary>
    public interface IEmployeePayrollDetailProjection : IProjection
    {
        int WagesExpenseAccountId { get; }
        int EmployeeId { get; }
        IEmployeeProjection Employee { get; }
        int? TerminationDetailsId { get; }
        FrequencyOfPay PayFrequency { get; }
        EmploymentType EmploymentBasis { get; }
        EmploymentStatus EmploymentStatus { get; }
        int? EmploymentClassificationId { get; }
        EmployeePayBasis PayBasis { get; }
        decimal AnnualSalary { get; }
        decimal HourlyRate { get; }
        /// <summary>The hours of the employee's pay period.</summary>
        decimal WeeklyPayPeriodHours { get; }
        int? TaxTableId { get; }
        int? CategoryId { get; }
        string Memo { get; }
        PaySlipDeliveryOptions PaySlipDelivery { get; }
        IList<IEmployeePayrollDetailsLineBase> StandardPay { get; }
        DateTime? DateOfBirth { get; }
        DateTime? StartDate { get; }
        IEmployeeTerminationDetailsProjection EmployeeTerminationDetails { get; }
        string TaxFileNumber { get; }
        /// <summary>The tax offsets the employee claims a year.</summary>
        decimal? TotalRebates { get; }
        IncomeStreamOptions? IncomeStream { get; }
        /// <summary>For foreign employment income: the country it comes from.</summary>
        string OriginCountry { get; }
    }

    /// <summary>When and why an employee's employment ended.</summary>
    public interface IEmployeeTerminationDetailsProjection
    {
        DateTime? TerminationDate { get; }
    }

    /// <summary>
    /// A line of a recorded pay in a category that counts towards qualifying earnings: its pay,
    /// the date paid, and its hours and amount.
    /// </summary>
    public interface IHistoricalQualifyingEarningsProjection
    {
        int EmployeeId { get; }
        int EmployeePaymentEventId { get; }
        DateTime PaymentDate { get; }
        decimal Hours { get; }
        decimal Amount { get; }
    }

    /// <summary>An employee card, with how the employee is paid.</summary>
    public interface IEmployeeProjection : IProjection
    {
        bool IsVisible { get; }
        bool IsIndividual { get; }
        /// <summary>The last name of an individual.</summary>
        string Name { get; }
        /// <summary>The first name of an individual.</summary>
        string Name2 { get; }
        string CompanyName { get; }
        IAddress Address { get; }
        PaymentMethodEmployee? EmployeePaymentMethod { get; }
        /// <summary>The bank accounts an electronic pay is split across, by their order.</summary>
        IDictionary<int, IEmployeePayAllocationProjection> PayAllocations { get; }
    }

    /// <summary>
    /// An employee's entitlement (leave) hours of a payroll year: what the year started with
    /// (<c>CarryOver</c>, carried from the year before).
    /// </summary>
    public interface IEmployeePayrollDetailsEntitlementAccrualProjection : IProjection
    {
        int EmployeePayrollDetailsId { get; }
        int EntitlementPayrollCategoryId { get; }
        int PayrollYear { get; }
        decimal CarryOver { get; }
    }

    /// <summary>A share of an employee's net pay paid into one bank account: a percentage or an amount.</summary>
    public interface IEmployeePayAllocationProjection
    {
        decimal AllocationAmount { get; }
        AllocationType AllocationType { get; }
        IBankingDetails BankingDetails { get; }
    }

    /// <summary>An employee's payroll details (the employee is the card <c>EmployeeId</c>).</summary>
    public interface IEmployeePayrollDetailValidationProjection : IProjection
    {
        int EmployeeId { get; }
        /// <summary>Set once the employee is terminated.</summary>
        int? TerminationDetailsId { get; }
    }

    /// <summary>What an employee was paid in one payroll category this payroll year.</summary>
    public interface IEmployeePayrollCategoryRegistersProjection
    {
        int EmployeePayrollDetailsId { get; }
        int PayrollCategoryId { get; }
        /// <summary>One register a month, July first.</summary>
        IList<IEmployeePayrollCategoryRegisterProjection> Registers { get; }
    }

    public interface IEmployeePayrollCategoryRegisterProjection
    {
        decimal Amount { get; }
    }

    /// <summary>The company's payroll settings; <c>CurrentYear</c> is the payroll year being paid.</summary>
    public interface IPayrollSettingsValidationProjection : IProjection
    {
        int CurrentYear { get; }
    }

    public interface IPayrollSettingsProjection : IProjection
    {
        int CurrentYear { get; }
        int DefaultSalaryWagesPayrollCategoryId { get; }
        int DefaultHourlyWagesPayrollCategoryId { get; }
        /// <summary>The cents net pay is rounded down to a multiple of; 0 or 1 is no rounding.</summary>
        int RoundNetPay { get; }
        /// <summary>Whether super is worked out only on earnings up to the ATO's annual maximum contributions base.</summary>
        bool IsSuperContributionsCapEnabled { get; }
    }

    public interface IUserPreferencesProjection
    {
        bool DefaultChequeAlreadyPrinted { get; }
    }

    /// <summary>Hours an employee entered on a timesheet for a day.</summary>
    public interface ITimesheetEntryProjection : IProjection
    {
        int EmployeeId { get; }
        DateTime Date { get; }
        decimal Hours { get; }
        int HourlyWagesPayrollCategoryId { get; }
        int? JobId { get; }
    }

    /// <summary>An activity slip: units of an activity a card (an employee) provided on a day.</summary>
    public interface IActivitySlipProjection : IProjection
    {
        int ProviderCardId { get; }
        DateTime Date { get; }
        decimal UnitCount { get; }
        int? HourlySalaryPayrollCategoryId { get; }
        int? JobId { get; }
    }

    /// <summary>An employee's timesheet and activity slip hours of one week.</summary>
    public interface IPayrollTimesheetSummaryProjection
    {
        int EmployeeId { get; set; }
        string EmployeeName { get; set; }
        EmployeePayBasis WageType { get; set; }
        decimal TimesheetHours { get; set; }
        decimal Weekly { get; set; }
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        ITimesheetEntryCalculationProjection[] Lines { get; set; }
    }

    /// <summary>A named company setting, such as the pay run filter's defaults.</summary>
    public interface ICompanyPropertyProjection : IProjection
    {
        string Name { get; }
        int Value { get; }
    }

    /// <summary>A value of one of the three custom lists (<c>ListIndex</c> 0, 1, 2), with the cards that have it.</summary>
    public interface ICustomListValueProjection : IProjection
    {
        int ListIndex { get; }
        IList<int> CardRecordIds { get; }
    }

    /// <summary>An identifier tag given to an employee card.</summary>
    public interface IEmployeeTagMappingProjection : IProjection
    {
        int CardId { get; }
        string TagValue { get; }
    }

    /// <summary>A draft pay run saved to be carried on later.</summary>
    public interface IPayRunDocument : IAggregateRoot
    {
        IPayRunReferenceDataContainer ReferenceDataContainer { get; set; }
    }

    /// <summary>The reference data a saved draft pay run was worked out with.</summary>
    public interface IPayRunReferenceDataContainer
    {
    }

    /// <summary>A saved draft pay run as stored: the pay run and its reference data, each compressed.</summary>
    public interface IPayRunDocumentProjection : IIdentity
    {
        string ActivePayRun { get; }
        string ReferenceData { get; }
    }

    public interface ICustomListValueValidationProjection : IProjection
    {
    }

    public interface IEmploymentClassificationValidationProjection : IProjection
    {
    }

    public interface IBusinessEventProjection : IProjection
    {
        BusinessEventOfType BusinessEventType { get; }
        DateTime DateOccurred { get; }
        string EventId { get; }
        int? AccountId { get; }
        int? ReversalBusinessEventId { get; }
        IList<IBusinessEventLineProjection> EventLines { get; }
    }

    /// <summary>One line of a business event, with the event it was copied from.</summary>
    public interface IBusinessEventLineProjection : IProjection
    {
        int? AccountId { get; }
        int Type { get; }
        int? OriginalEventId { get; }
        int? TaxTransactionId { get; }
    }

    /// <summary>One entitlement row of a role the current login holds.</summary>
    public interface ILoginRoleEntitlementProjection
    {
        int RoleId { get; }
        int EntitlementId { get; }
        bool DeltaToggle { get; }
        bool IsReadOnly { get; }
    }

    public interface IUserPreferencesValidationProjection
    {
        bool WarnBeforeRecordingPostDatedTransactions { get; }
    }

    /// <summary>
    /// A payroll category. Deductions, expenses, superannuation and entitlements are calculated
    /// on their <c>CalculationBasis</c>: 0 is <c>CalculationAmount</c> per pay period (hours for
    /// an entitlement), any other basis is <c>CalculationPercentage</c> of the pay's lines (hours
    /// for an entitlement) of the <c>AssociatedCalculationPayrollCategoryIds</c>, which also name
    /// the earnings a tax category taxes.
    /// </summary>
    public interface IPayrollCategoryProjection : IProjection
    {
        string Description { get; }
        PayrollCategoryType Type { get; }
        WagePayrollCategoryType? WageType { get; }
        int? AccountId { get; }
        int? ExpenseAccountId { get; }
        IList<int> AssociatedCalculationPayrollCategoryIds { get; }
        int? CalculationBasis { get; }
        decimal? CalculationAmount { get; }
        decimal? CalculationPercentage { get; }
        HourlyWagesPayRate PayRate { get; }
        decimal? FixedHourlyPayRate { get; }
        decimal? PayRateMultiplier { get; }
        /// <summary>Whether hours on timesheets of this hourly category are taken off a salary.</summary>
        bool? AutoAdjustBase { get; }
        bool? EndYearCarryOverEntitlement { get; }
        STPCategory StpCategory { get; }
        STPCategory Stp2Category { get; }
        /// <summary>For a category reported late through Single Touch Payroll: the payroll year it belongs to.</summary>
        int? BackFillYear { get; }
        /// <summary>For a super expense: what it is worked out on (a <see cref="SuperannuationContributionBasis"/>).</summary>
        int? ContributionBasis { get; }
        /// <summary>For an entitlement: the hourly wages categories that accrue it.</summary>
        IList<int> LinkedHourlyWagesPayrollCategoryIds { get; }
        PayrollCategoryLimitType LimitType { get; }
        /// <summary>The period of an amount limit, numbered as the category's type numbers its periods.</summary>
        int? LimitBasisPeriod { get; }
        decimal? LimitAmount { get; }
        decimal? LimitPercentage { get; }
    }

    public interface IInventoryPoolProjection : IProjection
    {
        InventoryPoolType PoolType { get; }
        bool IsClosed { get; }
        int? ChangeCtr { get; }
        int ItemId { get; }
        int LocationId { get; }
        decimal Quantity { get; }
        decimal ActualCost { get; }
    }

    /// <summary>
    /// An item kept in stock (<see cref="ItemId"/> is the item): what its purchases and adjustments
    /// left on hand and their value, its last purchase price (with its buying tax code) and
    /// standard cost, how many items a buying and a selling unit hold, and the accounts it posts to.
    /// </summary>
    public interface IInventoryItemProjection : IProjection
    {
        int ItemId { get; }
        decimal QuantityOnHandForPurchasesAndAdjustments { get; set; }
        decimal CurrentValueOnHandForPurchasesAndAdjustments { get; set; }
        decimal LastPurchasedPrice { get; }
        int? BuyTaxCodeId { get; }
        decimal StandardCost { get; }
        decimal NumberItemsPerBuyingUnit { get; }
        decimal NumberItemsPerSellingUnit { get; }
        int? AssetAccountId { get; }
        int? CostOfSalesAccountId { get; }
    }

    /// <summary>
    /// A super liability line of a pay: <see cref="IProjection.Id"/> is the employee payment event
    /// line's id.
    /// </summary>
    public interface IPaySuperSummaryProjection : IProjection
    {
        DateTime DateOccurred { get; }
        int CardId { get; }
        int PayrollCategoryId { get; }
        int SuperannuationFundId { get; }
        int FundType { get; }
        string SuperProductName { get; }
        bool IsLiabilityPaid { get; }
    }

    /// <summary>A recorded super payment.</summary>
    public interface IPaySuperEventProjection : IProjection
    {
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
        ILiveCardRegistrationProjection LiveCardRegistrationProjection { get; }
    }

    /// <summary>The employees behind a super payment's lines, keyed by the employee payment event line's id.</summary>
    public interface IPaySuperBatchReferenceData
    {
        IDictionary<int, IPaySuperEmployeeProjection> PaySuperEmployees { get; set; }
    }

    /// <summary>
    /// An employee's registration with the super clearing service: the id it gave and the hash of the details sent.
    /// </summary>
    public interface ILiveCardRegistrationProjection
    {
        int CardId { get; }
        int RegistrationId { get; }
        int CardInfoHash { get; }
    }

    /// <summary>An employee with the super fund details the super clearing service registers.</summary>
    public interface IPaySuperEmployeeRegistrationProjection
    {
        int CardId { get; set; }
        string CardIdentifier { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        Gender Gender { get; set; }
        DateTime? DateOfBirth { get; set; }
        string TaxFileNumber { get; set; }
        IAddress Address { get; set; }
        int FundType { get; set; }
        string SuperProductId { get; set; }
        string SuperProductName { get; set; }
        string SuperProductAbn { get; set; }
        string SuperFundIdentifier { get; set; }
        string EmployerMemberNumber { get; set; }
        string EmployeeMemberNumber { get; set; }
        ILiveCardRegistrationProjection LiveCardRegistrationProjection { get; set; }
    }

    public interface ICategoryValidationProjection : IProjection
    {
    }

    public interface IJobValidationProjection : IProjection
    {
        bool IsHeader { get; }
    }

    /// <summary>The account a company links to one purpose (receivables, payables, ...).</summary>
    public interface ITaxCodeValidationProjection : IProjection
    {
        TaxCodeType CodeType { get; }
        IList<int> Children { get; }
        TransactionType CollectedBehaviour { get; }
        TransactionType PayedBehaviour { get; }
    }

    /// <summary>A stored PAYG withholding table.</summary>
    public interface ITaxTableProjection : IProjection
    {
        string Description { get; }
        DateTime RevisionDate { get; }
        IList<ITaxTableLineProjection> Lines { get; }
    }

    public interface ITaxTableLineProjection
    {
        decimal LowEnd { get; }
        decimal HighEnd { get; }
        decimal TaxRate { get; }
        decimal TaxAmount { get; }
    }

    /// <summary>The signed tax-table data the stored tables were loaded from.</summary>
    public interface ITaxTableDataProjection : IProjection
    {
        string Data { get; }
    }
}

namespace VALNEVIK.Huxley.API.Projections
{
    /// <summary>What a company links a default account to.</summary>
    public enum DefaultAccountSettingType
    {
        CurrentEarnings,
        RetainedEarnings,
        HistoricalBalancing,
        AustralianDollar,
        NonRepresentableCurrency,
        ATO,
        AccountOpeningBalanceCurrentEarnings,
        AccountOpeningBalanceHistoricalBalancing,
        Bill,
        BillPaySendingAccount,
        DefaultCityCouncilAccountItem,
        ElectronicPayment,
        GSTReportingMethodAccount,
        Invoice,
        InvoicePaySendingAccount,
        Payables,
        Receivables,
        Tax,
        PayrollCashClearingAccount,
        PayrollChequeClearingAccount,
        PayrollETransferClearingAccount,
        PayrollCash,
        PayrollExpense,
        PayrollPayableLiability,
        PAYGWithholdingsPayable,
        SuperannuationExpense,
        SuperannuationLiability,
        /// <summary>The receivables account a sale is charged to.</summary>
        AccountsReceivable = Receivables,
        /// <summary>The payables account a purchase is owed on.</summary>
        PurchasesAccountId = Payables,
    }

    public interface IDefaultAccountSettingProjection
    {
        DefaultAccountSettingType SettingType { get; }
        int? AccountId { get; }
    }

    public interface IAccountProjection : IProjection
    {
        new int Id { get; set; }
        string Identifier { get; }
        string AccountName { get; }
        int? AccountNumber { get; }
        AccountType AccountType { get; }
        SubAccountType SubType { get; }
        short Level { get; }
        int? ParentAccountId { get; set; }
        bool IsHeader { get; }
        bool IsCredit { get; set; }
        bool IsProfitAndLossAccount { get; }
        bool IsVisible { get; }
        int? ForeignCurrencyId { get; set; }
        decimal? OpeningBalance { get; }
        decimal? OpeningBalanceForeign { get; }
        int? TaxCodeId { get; }
        int? ChangeCtr { get; }
        DateTime? LastReconcileDate { get; }
        IAccountBankingDetails BankingDetails { get; }
    }

    /// <summary>An account's cheque (or receipt) number sequence.</summary>
    public interface ISequenceNumberProjection
    {
        int Id { get; set; }
        int? ChangeCtr { get; set; }
        int? AccountId { get; set; }
        int SequenceNumberId { get; }
        string Prefix { get; set; }
        string FormatSpecifier { get; set; }
        long LastNumber { get; set; }
        long MaxValue { get; set; }
        int EventType { get; set; }
        int Type { get; set; }
    }

    /// <summary>The event ids (cheque numbers) already used on an account.</summary>
    public interface IAllocatedAccountIdentifierSequenceNumberProjection
    {
        int AccountId { get; }
        IEnumerable<string> EventIds { get; }
    }

    public interface ICompanyPreferencesProjection : IProjection
    {
        bool UseAlphaAccountIdentifier { get; }
        bool AutoLogForCheques { get; }
        bool AutoLogForDeposits { get; }
        bool AutoLogForSales { get; }
        bool AutoLogForPurchases { get; }
        bool UseMultiCurrency { get; }
        /// <summary>Whether the business reports pays to the ATO through Single Touch Payroll.</summary>
        bool IsStpRegistered { get; }
        /// <summary>Whether it reports in the second phase of Single Touch Payroll.</summary>
        bool IsStpPhase2 { get; }
    }

    public interface ICompanySettingsProjection : IProjection
    {
        int SuperStatus { get; }
    }

    public interface ICompanyDefaultFormProjection : IProjection
    {
        CompanyDefaultFormType FormType { get; }
        string FormName { get; }
    }

    public interface ILocationProjection : IProjection
    {
    }

    /// <summary>The bank account a supplier card is paid into.</summary>
    public interface ISupplierBankingProjection : IProjection
    {
        int CardId { get; }
        string BankNumber { get; }
        string AccountNumber { get; }
    }

    /// <summary>A way a customer can pay (cash, cheque, card, ...).</summary>
    public interface IPaymentMethodProjection : IProjection
    {
    }

    /// <summary>A stored send-e-mail profile; the option is the stored number of a <see cref="ContentDelivery"/>.</summary>
    public interface ICompanySendEmailProfileProjection : IProjection
    {
        string FromName { get; }
        string ReplyToEmail { get; }
        bool CCMe { get; }
        string CctoEmail { get; }
        int SendEmailOption { get; }
    }

    /// <summary>One e-mail of the sent-e-mail log, as the product shows it.</summary>
    public interface ISentEmailLogProjection
    {
        DateTime DeliverDate { get; set; }
        string Subject { get; set; }
        List<Recipient> Recipients { get; set; }
        string ViewUrl { get; set; }
        bool IsDrillDownEnable { get; set; }
        Guid Uid { get; set; }
        EmailResourceType EmailType { get; set; }
        string EventIdentifier { get; set; }
        List<EmailDeliveryInfo> DeliveryInfos { get; set; }
    }

    /// <summary>A job (project) that postings can be tagged with; a header job sums its children.</summary>
    public interface IJobProjection : IProjection
    {
        bool IsHeader { get; }
        int? ParentJobId { get; }
    }

    /// <summary>The total an account's register holds over a period.</summary>
    public interface IAccountRegisterSummaryProjection : IProjection
    {
        decimal Amount { get; }
    }

    /// <summary>A transaction a bank feed brought in.</summary>
    public interface IBankFeedTransactionProjection : IProjection
    {
        DateTime Date { get; }
    }
}
