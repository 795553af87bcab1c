// Stand-in for the platform's concrete entity classes (VALNEVIK.Huxley.BusinessLayer.Entities): an
// account over its stored columns, its bank file detail and its balance row; an audit history row; a
// general journal record and its lines; and the concrete line classes that the rules tell apart with
// `is`: template, quote and freight lines.
using System;
using System.Collections;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.AuditHistory;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An account record. The stored columns (RecordID, AcctType, SubAcctType, ChartLevel, ParentPtr,
    /// ConversionOpeningBalance...) back the members of <see cref="ISAPIAccount"/>.
    /// </summary>
    public class Account : ISAPIAccount
    {
        public int RecordID { get; set; }
        public bool IsNew { get; set; }
        public string Identifier { get; set; }
        public string AccountName { get; set; }
        public string AccountantLinkCode { get; set; }
        public string AccountDescription { get; set; }
        public int AccountNumber { get; set; }
        public short AcctType { get; set; }
        public short SubAcctType { get; set; }
        public short ChartLevel { get; set; }
        public int? ParentPtr { get; set; }
        public bool IsHeader { get; set; }
        public bool IsCredit { get; set; }
        public bool IsSystem { get; set; }
        public bool IsPostable { get; set; }
        public bool IsBalanceSheetAccount { get; set; }
        public bool IsProfitAndLossAccount { get; set; }
        public bool IsSwitchedFromHeaderAccount { get; set; }
        public bool IsVisible { get; set; }
        public int? ForeignCurrencyId { get; set; }
        public int? TaxCodeId { get; set; }
        public int? ChangeCtr { get; set; }
        public DateTime? LastReconcileDate { get; set; }
        public decimal ConversionOpeningBalanceForeign { get; set; }
        public IAccountBankingDetails BankingDetails { get; set; }
        public ICollection<AccountBankDetail> AccountBankDetail { get; } = new List<AccountBankDetail>();

        public TrackingAmount OpeningBalance { get; } = new TrackingAmount();
        public TrackingReference<bool> TrackedIsHeader { get; } = new TrackingReference<bool>();
        public TrackingReference<int?> TrackedCurrencyId { get; } = new TrackingReference<int?>();
        public TrackingReference<string> TrackedIdentifier { get; } = new TrackingReference<string>();
        public TrackingReference<int?> TrackedParentId { get; } = new TrackingReference<int?>();
        public TrackingReference<SubAccountType> TrackedSubType { get; } = new TrackingReference<SubAccountType>();
        public TrackingReference<decimal> TrackedOpeningBalance { get; } = new TrackingReference<decimal>();
        public TrackingReference<decimal> TrackedOpeningBalanceForeign { get; } = new TrackingReference<decimal>();

        public decimal ConversionOpeningBalance
        {
            get => OpeningBalance.Value;
            set => OpeningBalance.Value = value;
        }

        public int Id
        {
            get => RecordID;
            set => RecordID = value;
        }

        public AccountType AccountType
        {
            get => (AccountType)AcctType;
            set => AcctType = (short)value;
        }

        public SubAccountType SubType
        {
            get => (SubAccountType)SubAcctType;
            set => SubAcctType = (short)value;
        }

        public int Level
        {
            get => ChartLevel;
            set => ChartLevel = (short)value;
        }

        public int? ParentAccountId
        {
            get => ParentPtr;
            set => ParentPtr = value;
        }

        public decimal OpeningBalanceForeign
        {
            get => ConversionOpeningBalanceForeign;
            set => ConversionOpeningBalanceForeign = value;
        }

        /// <summary>Adds the amount when its side matches the account's side, else subtracts it.</summary>
        public void AddToOpenBalance(decimal amount, bool isCredit)
        {
            OpeningBalance.Value += isCredit == IsCredit ? amount : -amount;
        }
    }

    /// <summary>The bank file settings stored with a bank account.</summary>
    public class AccountBankDetail
    {
        public int RecordID { get; set; }
        public string BankCode { get; set; }
        public string CompanyTradingName { get; set; }
        public string DirectEntryUserId { get; set; }
        public bool CreateBankFile { get; set; }
        public bool IncludeSelfBalancingTransaction { get; set; }
        public int BankAccountType { get; set; }
        public BankingDetails BankingDetails { get; set; }
    }

    public class BankingDetails
    {
        public string AccountName { get; set; }
        public string AccountNumber { get; set; }
        public string BankName { get; set; }
        public string BankNumber { get; set; }
        public string ABAAccountNumber { get; set; }
        public string FinancialInstitutionName { get; set; }
        public string Detail1 { get; set; }
        public string Detail2 { get; set; }
        public string Detail3 { get; set; }
    }

    /// <summary>An account's balance row.</summary>
    public class AccountBalance : ISAPIAccountBalance
    {
        public int AccountId { get; set; }
        public decimal CurrentBalance { get; set; }
        public decimal CurrentBalanceForeign { get; set; }
        public int? ForeignCurrencyId { get; set; }
    }

    public class CashReceiptEventLineTemplate
    {
    }

    public class CashReceiptEventFinanceChargeLineTemplate
    {
    }

    public class CashPaymentEventLineTemplate
    {
    }

    public class CashPaymentEventFinanceChargeLineTemplate
    {
    }

    public class GeneralAccountingEventLineTemplate
    {
    }

    public class PurchaseQuoteLine
    {
    }

    public class SaleQuoteLine
    {
    }

    public class PurchaseQuoteFreightLine
    {
    }

    public class PurchaseEventFreightLine
    {
    }

    public class SaleQuoteFreightLine
    {
    }

    public class AuditHistory : IAuditHistory
    {
        public Guid CorrelationId { get; set; }
        public DateTime DateCreated { get; set; }
        public int ResourceId { get; set; }
        public string ResourceName { get; set; }
        public string ResourceType { get; set; }
        public string EntityType { get; set; }
        public string Operation { get; set; }
        public string Metadata { get; set; }
        public string FileLevelUserName { get; set; }
        public Guid SessionId { get; set; }
        public Guid AuthenticationUserId { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }

    /// <summary>The super fund record class; the code names it only as the audited entity type.</summary>
    public class SuperannuationFund
    {
    }

    /// <summary>A general journal record, with its lines as stored.</summary>
    public class GeneralAccountingEvent : ISAPIGeneralAccountingEvent
    {
        public int RecordID { get; set; }
        public bool IsNew { get; set; }
        public string EventId { get; set; }
        public string Memo { get; set; }
        public DateTime DateOccurred { get; set; }
        public int? CategoryId { get; set; }
        public BusinessEventOfType BusinessEventType { get; set; }
        public int? ConnectedBusinessEventId { get; set; }
        public bool IsReversal { get; set; }
        public int? ReversalBusinessEventId { get; set; }
        public int? ForeignCurrencyId { get; set; }
        public bool IsForeignGeneralJournal { get; set; }
        public string ForeignCurrencyCode { get; set; }
        public bool IsSystem { get; set; }
        public bool DateOccurredIs13Period { get; set; }
        public int? SourceTemplateId { get; set; }
        public int? ReversedGeneralAccountingEventId { get; set; }
        public bool IsDeposited { get; set; }
        public bool IsFinanciallyEditable { get; set; }
        public bool IsFinanciallyDeletable { get; set; }
        public IList<IGeneralAccountingEventLine> Lines { get; set; } = new List<IGeneralAccountingEventLine>();
        IEnumerable ILineCollection.Lines => Lines;
        public ICollection<GeneralAccountingEventLine> BusinessEventLine { get; } = new List<GeneralAccountingEventLine>();

        public int Id
        {
            get => RecordID;
            set => RecordID = value;
        }
    }

    /// <summary>A stored general journal line, with the id of its tax transaction.</summary>
    public class GeneralAccountingEventLine : ISAPIGeneralAccountingEventLine
    {
        public int Id { get; set; }
        public bool IsNew { get; set; }
        public int LineNumber { get; set; }
        public int? AccountId { get; set; }
        public int? JobId { get; set; }
        public string Description { get; set; }
        public IMutableAmount Amount { get; set; }
        public decimal? AmountForeign { get; set; }
        public bool IsCredit { get; set; }
        public decimal? UnitCount { get; set; }
        public ITaxTransaction TaxTransaction { get; set; }
        public int? TaxTransactionId { get; set; }
    }
}
