// Stand-in for the platform's entity interfaces and enums (VALNEVIK.Huxley.API.Entities).
using System;
using System.Collections;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.API.Entities.Notification;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>How often an employee is paid.</summary>
    public enum FrequencyOfPay
    {
        Weekly,
        Fortnightly,
        TwiceAMonth,
        Monthly,
        Quarterly,
    }

    /// <summary>An employee's employment basis.</summary>
    public enum EmploymentType
    {
        Permanent,
        Casual,
        Labour,
        Contractor,
    }

    /// <summary>An employee's employment status.</summary>
    public enum EmploymentStatus
    {
        FullTime,
        PartTime,
        Commission,
        Other,
    }

    /// <summary>The kind of income an employee's pays are (the ATO's income types).</summary>
    public enum IncomeStreamOptions
    {
        SalaryOrWages,
        Compensation,
        WorkHomeMove,
        Labour,
        SuperannuationWithheld,
        Foreign,
    }

    public enum AllocationType
    {
        Normal,
        Percentage,
        ReversalOfBalanceAdjustment,
    }

    public interface IBusinessEventBase : IAggregateRoot
    {
        DateTime DateOccurred { get; set; }
        int? CategoryId { get; set; }
        bool IsReversal { get; set; }
        BusinessEventOfType BusinessEventType { get; set; }
        int? ConnectedBusinessEventId { get; set; }
        int? ReversalBusinessEventId { get; set; }
    }

    public enum CardType
    {
        Customer,
        Supplier,
        Employee,
        Personal,
        Contractor,
    }

    /// <summary>A sale (invoice) to a customer card: item, service, freight and other lines.</summary>
    public interface ISaleEvent : IEventVoucher<ISaleEventLineBase>, IBaseTransferEvent, IInventoryBasedEvent
    {
    }

    /// <summary>A purchase (bill) from a supplier card: item, service, freight and other lines.</summary>
    public interface IPurchaseEvent : IEventVoucher<IPurchaseEventLineBase>, IBaseTransferEvent, IInventoryBasedEvent
    {
    }

    /// <summary>An event that may carry inventory item lines; one that reverses such an event names it.</summary>
    public interface IBaseInventoryBasedEvent
    {
        int? InventoryReversalBusinessEventId { get; }
    }

    /// <summary>An event with inventory item lines (the lines that move stock).</summary>
    public interface IInventoryBasedEvent : IBaseInventoryBasedEvent
    {
        IEnumerable<IInventoryBasedEventLine> InventoryEventLines { get; }
    }

    /// <summary>
    /// Whether an inventory transaction moves stock in (purchase), out (sale) or only changes the
    /// value of what is held (revalue).
    /// </summary>
    public enum InventoryTransactionTypes
    {
        Purchase,
        Sale,
        Revalue,
    }

    /// <summary>
    /// The kind of entry an inventory transaction is. A stock movement is entered as a credit of
    /// its pool, so <see cref="InventoryTransaction"/> names the same entry as <see cref="Credit"/>;
    /// an offset of negative stock is a debit, and the system's cost-of-sales corrections have
    /// their own kind.
    /// </summary>
    public enum InventoryEntryType
    {
        Credit,
        Debit,
        CogsSystemAdjustment = Debit,
        InventoryTransaction = Credit,
    }

    /// <summary>A quantity of an item moved at a unit amount.</summary>
    public interface IInventoryTransaction
    {
        InventoryTransactionTypes InventoryTransactionType { get; set; }
        double Quantity { get; set; }
        decimal UnitAmount { get; set; }
    }

    public interface ISaleOrder : IBusinessEventBase
    {
    }

    public interface ISaleQuote : IBusinessEventBase
    {
    }

    public interface IPurchaseOrder : IBusinessEventBase
    {
    }

    public interface IPurchaseQuote : IBusinessEventBase
    {
    }
}

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>An event that moves money to or from an account.</summary>
    public interface IBaseTransferEvent : IBusinessEventBase, IForeignCurrencyDetails
    {
        int? AccountId { get; set; }
        string EventId { get; set; }
        string Memo { get; set; }
        IAmount Amount { get; set; }
        decimal? AmountForeign { get; set; }
        string ForeignCurrencyCode { get; set; }
        int? CardId { get; set; }
    }

    /// <summary>An event whose financial content may or may not still be changed or deleted.</summary>
    public interface IFinanciallyChangeableEvent
    {
        bool IsFinanciallyEditable { get; set; }
        bool IsFinanciallyDeletable { get; set; }
    }

    /// <summary>An event whose date the user enters.</summary>
    public interface IOccurredEvent
    {
    }

    /// <summary>An entity with lines.</summary>
    public interface ILineCollection
    {
        IEnumerable Lines { get; }
    }

    public interface IOrderedLine
    {
        int LineNumber { get; set; }
    }

    public interface IOrderedItem
    {
        int LineNumber { get; set; }
    }

    /// <summary>An entity kept with a unique id and a modification time.</summary>
    public interface IEntityUidSupport
    {
        Guid UID { get; set; }
        DateTime LastModified { get; set; }
    }

    /// <summary>The audit kinds of an entry of the books.</summary>
    public interface IBTEntityBase
    {
        public enum AuditOperationTypes
        {
            Insert = 1,
            Update = 2,
            Delete = 3,
            SystemDelete = 4,
            ReversalDelete = 5,
        }
    }

    /// <summary>Tax posted to its own account after the event (such as tax collected).</summary>
    public interface IPostEventComponent : ITaxTransactionComponent
    {
        int AccountId { get; set; }
    }

    /// <summary>Tax that is part of the cost, posted with the line.</summary>
    public interface IExpensedComponent : ITaxTransactionComponent
    {
    }

    /// <summary>Tax withheld from the amount paid.</summary>
    public interface IWithheldComponent : ITaxTransactionComponent
    {
        int AccountId { get; set; }
    }

    /// <summary>Tax that can be claimed back.</summary>
    public interface IClaimableComponent : ITaxTransactionComponent
    {
        int AccountId { get; set; }
    }

    /// <summary>A bank-feed transaction matched (approved) to a journal line.</summary>
    public interface IBankFeedJournalLine
    {
        int BankFeedTransactionId { get; set; }
        int MatchingType { get; set; }
    }

    /// <summary>The account type; its number is the first digit of a numeric account identifier ("1-1100").</summary>
    public enum AccountType
    {
        None = 0,
        Asset = 1,
        Liability = 2,
        Equity = 3,
        Income = 4,
        CostOfSales = 5,
        Expense = 6,
        OtherIncome = 8,
        OtherExpense = 9,
        Revenue = 10,
        COS = CostOfSales,
    }

    public enum SubAccountType
    {
        Bank,
        CreditCard,
        None,
        BankingFinancial = Bank,
        Credit = CreditCard,
    }

    /// <summary>
    /// The kind of an inventory pool (a lot of stock held at one cost). A purchase opens an
    /// average-cost pool, which the inventory code also calls a known-cost pool; stock sold beyond
    /// what is held goes to a negative pool (negative inventory).
    /// </summary>
    public enum InventoryPoolType
    {
        EntryFeeVoucherInstances,
        SeedVoucherInstances,
        AverageCost,
        Negative,
        KnownCost = AverageCost,
        NegativeInventory = Negative,
    }

    public interface IAddress
    {
        string Street { get; set; }
        string City { get; set; }
        string State { get; set; }
        string PostalCode { get; set; }
        string Country { get; set; }
        string Email { get; set; }
        string Phone01 { get; set; }
    }

    public enum CompanyDefaultFormType
    {
    }

    /// <summary>The form a company uses by default for one form type.</summary>
    public interface ICompanyDefaultForm : IAggregateRoot
    {
        CompanyDefaultFormType FormType { get; set; }
        string FormName { get; set; }
    }

    /// <summary>The sender details a company's e-mails go out with.</summary>
    public interface ICompanySendEmailProfile : IAggregateRoot
    {
        string FromName { get; set; }
        string ReplyToEmail { get; set; }
        bool Ccme { get; set; }
        string CctoEmail { get; set; }
        ContentDelivery SendEmailOption { get; set; }
    }

    public interface IIntCompanyPreferences : IAggregateRoot
    {
        bool IsOnlineEmail { get; set; }
        ICompanySendEmailProfile DefaultSendEmailProfile { get; set; }
    }
}

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAccount : IAggregateRoot
    {
        string Identifier { get; set; }
        string AccountName { get; set; }
        string AccountantLinkCode { get; set; }
        string AccountDescription { get; set; }
        int AccountNumber { get; set; }
        AccountType AccountType { get; set; }
        int Level { get; set; }
        int? ParentAccountId { get; set; }
        bool IsHeader { get; set; }
        bool IsCredit { get; set; }
        bool IsSystem { get; set; }
        bool IsPostable { get; set; }
        bool IsVisible { get; set; }
        bool IsBalanceSheetAccount { get; set; }
        bool IsProfitAndLossAccount { get; set; }
        SubAccountType SubType { get; set; }
        int? TaxCodeId { get; set; }
        int? ForeignCurrencyId { get; set; }
        TrackingAmount OpeningBalance { get; }
    }

    /// <summary>The bank file settings of a bank account, with its bank details.</summary>
    public interface IAccountBankingDetails
    {
        int BankingDetailsId { get; set; }
        string BankCode { get; set; }
        string CompanyTradingName { get; set; }
        string DirectEntryUserId { get; set; }
        bool CreateBankFile { get; set; }
        bool IncludeSelfBalancingTransaction { get; set; }
        int BankAccountType { get; set; }
        IBankingDetails BankDetails { get; set; }
    }

    /// <summary>Monthly activity and adjustments posted to an account.</summary>
    public interface IAccountRegister : IBusinessObject
    {
        int Month { get; set; }
        int AccountId { get; set; }
        decimal Activity { get; set; }
        decimal Adjustment { get; set; }
    }

    public interface IAccountBalance
    {
        int AccountId { get; set; }
        decimal CurrentBalance { get; set; }
        decimal CurrentBalanceForeign { get; set; }
    }

    public interface ICompanySettings : IAggregateRoot
    {
        int SuperStatus { get; set; }
    }

    public enum ScheduleFrequency
    {
        Daily,
        Weekly,
        Fortnightly,
        Semimonthly,
        Tridaily,
        Quadweekly,
        Monthly,
        Bimonthly,
        Quarterly,
        Fourthmonthly,
        Semiannually,
        Yearly,
    }

    public enum RepetitionType
    {
        UntilSpecifiedNoOfTimes = 1,
    }

    /// <summary>Budget amounts of an account.</summary>
    public interface IAccountBudget : IBusinessObject
    {
        int AccountId { get; set; }
        decimal Amount { get; set; }
    }

    /// <summary>A time-billing activity and the account it posts to.</summary>
    public interface IActivity : IBusinessObject
    {
        int? AccountId { get; set; }
    }

    /// <summary>A bank feed mapped to an account.</summary>
    public interface IBankFeedAccount : IBusinessObject
    {
        int AccountId { get; set; }
    }

    /// <summary>The account a bank-feed rule applies to.</summary>
    public interface IBankFeedRuleAccount : IBusinessObject
    {
        int AccountId { get; set; }
    }

    /// <summary>An allocation line of a bank-feed rule.</summary>
    public interface IBankFeedRuleAllocation : IBusinessObject
    {
        int AccountId { get; set; }
    }

    /// <summary>The default income account of a customer.</summary>
    public interface ICustomerSellingDetail : IBusinessObject
    {
        int? AccountId { get; set; }
    }

    /// <summary>The default expense account of a supplier.</summary>
    public interface ISupplierBuyingDetail : IBusinessObject
    {
        int? AccountId { get; set; }
    }

    public interface IJobBalance : IBusinessObject
    {
        int AccountId { get; set; }
        decimal CurrentBalance { get; set; }
    }

    public interface IJobBudget : IBusinessObject
    {
        int AccountId { get; set; }
    }

    public interface IJobRegister : IBusinessObject
    {
        int AccountId { get; set; }
    }

    /// <summary>A cash or journal template and the account it posts to.</summary>
    public interface IBusinessEventTemplate : IBusinessObject
    {
        BusinessEventTemplateType TemplateType { get; set; }
        int? AccountId { get; set; }
    }

    public interface IPurchaseOrderLineTemplate : IBusinessObject
    {
        PurchaseOrderLineTemplateType TemplateType { get; set; }
        int? AccountId { get; set; }
    }

    public interface IPurchaseQuoteLineTemplate : IBusinessObject
    {
        PurchaseQuoteLineTemplateType TemplateType { get; set; }
        int? AccountId { get; set; }
    }

    public interface ISaleOrderLineTemplate : IBusinessObject
    {
        SaleOrderLineTemplateType TemplateType { get; set; }
        int? AccountId { get; set; }
    }

    public interface ISaleQuoteLineTemplate : IBusinessObject
    {
        SaleQuoteLineTemplateType TemplateType { get; set; }
        int? AccountId { get; set; }
    }

    public interface IForeignCurrencyDetails
    {
        int? ForeignCurrencyId { get; set; }
    }

    /// <summary>A general journal: balanced debit and credit lines.</summary>
    public interface IGeneralAccountingEvent : IBusinessEventBase, IForeignCurrencyDetails
    {
        string EventId { get; set; }
        string Memo { get; set; }
        bool IsForeignGeneralJournal { get; set; }
        IList<IGeneralAccountingEventLine> Lines { get; set; }
    }

    public interface IGeneralAccountingEventLine : IBusinessObject, IFinanceLine, ITaxableLine
    {
        bool IsCredit { get; set; }
        decimal? UnitCount { get; set; }
    }

    /// <summary>The tax a line carries under one tax code, split into components.</summary>
    public interface ITaxTransaction : IBusinessObject
    {
        int TaxCodeId { get; set; }
        bool IsCollected { get; set; }
        DateTime Date { get; set; }
        IList<ITaxTransactionComponent> Component { get; set; }
        IMutableAmount EffectiveTaxAmount { get; set; }
        decimal EffectiveTaxAmountForeign { get; set; }
    }

    public interface ITaxTransactionComponent : IBusinessObject
    {
        int TaxCodeId { get; set; }
        IMutableAmount Amount { get; set; }
        decimal AmountForeign { get; set; }
    }

    /// <summary>A tax component that posts to an account.</summary>
    public interface IPostableComponent : ITaxTransactionComponent
    {
        int? AccountId { get; set; }
    }

    public enum TaxCodeType
    {
        BuyingOnly,
        Composite,
        CompoundTax,
        ExemptTax,
        LuxuryCarTax,
        OutOfScopeTax,
        RegistrationReportable,
        SellingOnly,
        SpecialItem,
        TaxGroup,
        TaxKind,
        Goods,
        Import,
        PurchaseService,
        Consolidated,
        ExpatriateWithholding,
        OtherExempt,
        LuxuryCar = LuxuryCarTax,
    }

    /// <summary>How a tax code treats the tax in one direction (collected or paid).</summary>
    public enum TransactionType
    {
        None,
        Exclusive,
        Inclusive,
    }

    /// <summary>Spend money: a payment out of a cash account, split over lines.</summary>
    public interface ICashPaymentEvent : IBaseTransferEvent
    {
        IList<ICashPaymentEventLineBase> Lines { get; set; }
    }

    /// <summary>Receive money: a receipt into a cash account, split over lines.</summary>
    public interface ICashReceiptEvent : IBaseTransferEvent
    {
        IList<ICashReceiptEventLineBase> Lines { get; set; }
    }

    public interface IReceivePaymentEvent : IBusinessEventBase
    {
    }

    public interface IPayRefundEvent : IBusinessEventBase
    {
    }

    public interface ISettleSaleReturnEvent : IBusinessEventBase
    {
    }

    public interface IPayBillEvent : IBusinessEventBase
    {
    }

    public interface IReceiveRefundEvent : IBusinessEventBase
    {
    }

    public interface ISettlePurchaseReturnEvent : IBusinessEventBase
    {
    }

    public interface IPayLiabilityEvent : IBusinessEventBase
    {
    }

    public enum VoucherOrigin
    {
        Entered,
    }

    public interface IEventVoucher : IBusinessEventBase
    {
        VoucherOrigin Origin { get; set; }
    }

    /// <summary>A sale or purchase voucher with its lines, for a card (historical ones are opening balances).</summary>
    public interface IEventVoucher<TLine> : IEventVoucher
    {
        bool IsHistorical { get; set; }
        decimal? CurrencyExchangeRate { get; set; }
        IList<TLine> Lines { get; set; }
    }

    public enum PreferencesUseCategoryTrackingAction
    {
        RequireCategoryForIndividualLine,
    }

    /// <summary>Named only by a using alias (Rules/ForeignCurrencyRule.cs); nothing is called on it.</summary>
    public class BusinessEventEntity
    {
    }

    public enum Gender
    {
        NotStated,
        Female,
        Male,
        Indeterminate,
    }
}

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A cloud document (a bill's source document) linked to a record of the company file.</summary>
    public interface ILinkedDocument : IAggregateRoot
    {
    }
}
