// Stand-in for the platform's entity interfaces and enums (VALNEVIK.Huxley.API.Entities).
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    public enum AllocationType
    {
        Normal,
        Percentage,
        ReversalOfBalanceAdjustment,
    }

    public interface IBusinessEventBase : IAggregateRoot
    {
        DateTime DateOccurred { get; set; }
    }

    public enum CardType
    {
        Customer,
        Supplier,
        Employee,
        Personal,
    }

    public interface ISaleEvent : IBusinessEventBase
    {
        int? CardId { get; set; }
        bool IsHistorical { get; set; }
    }

    public interface IPurchaseEvent : IBusinessEventBase
    {
        bool IsHistorical { get; set; }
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
    public interface IJournalTransaction : IBusinessObject
    {
        int BusinessEventId { get; set; }
        DateTime DateOccurred { get; set; }
        int AccountId { get; set; }
    }

    /// <summary>An event that moves money to or from an account.</summary>
    public interface IBaseTransferEvent : IBusinessEventBase
    {
        IAmount Amount { get; set; }
    }

    public enum AccountType
    {
        Asset,
        Liability,
        Equity,
    }

    public enum SubAccountType
    {
        Bank,
        CreditCard,
        None,
        BankingFinancial = Bank,
    }

    public enum InventoryPoolType
    {
        EntryFeeVoucherInstances,
        SeedVoucherInstances,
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
        string CctoEmail { get; set; }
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
        int AccountNumber { get; set; }
        int? ParentAccountId { get; set; }
        bool IsHeader { get; set; }
        bool IsCredit { get; set; }
        bool IsProfitAndLossAccount { get; set; }
        SubAccountType SubType { get; set; }
        int? ForeignCurrencyId { get; set; }
        TrackingReference<decimal> OpeningBalance { get; }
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

    public interface IAccountRegister : IBusinessObject
    {
        int Month { get; set; }
    }

    public interface IAccountBalance
    {
        int AccountId { get; set; }
        decimal CurrentBalance { get; set; }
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
}
