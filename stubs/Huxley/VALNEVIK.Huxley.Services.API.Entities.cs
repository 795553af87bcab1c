// Stand-in for the platform's service entity interfaces (VALNEVIK.Huxley.Services.API.Entities).
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.JalviBex.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>Something with a name and a description; the code names it only in a using alias.</summary>
    public class Describable
    {
    }

    public interface ISAPICategory : IAggregateRoot
    {
        string Identifier { get; set; }
        string Name { get; set; }
        string Description { get; set; }
    }

    /// <summary>
    /// An account as edited: its new state, the stored state of the members an edit may change
    /// (the Tracked members) and its bank details.
    /// </summary>
    public interface ISAPIAccount : IAccount
    {
        decimal OpeningBalanceForeign { get; set; }
        bool IsSwitchedFromHeaderAccount { get; set; }
        IAccountBankingDetails BankingDetails { get; set; }
        TrackingReference<bool> TrackedIsHeader { get; }
        TrackingReference<int?> TrackedCurrencyId { get; }
        TrackingReference<string> TrackedIdentifier { get; }
        TrackingReference<int?> TrackedParentId { get; }
        TrackingReference<SubAccountType> TrackedSubType { get; }
        TrackingReference<decimal> TrackedOpeningBalance { get; }
        TrackingReference<decimal> TrackedOpeningBalanceForeign { get; }

        void AddToOpenBalance(decimal amount, bool isCredit);
    }

    public interface ISAPIAccountBalance : IAccountBalance
    {
    }

    public interface ISAPILocation : IAggregateRoot
    {
    }

    public interface ISAPIItem : IAggregateRoot
    {
    }

    /// <summary>
    /// A movement of an item's stock as stored: from or to a pool (a lot held at one cost), with
    /// the inventory and cost-of-sales accounts it posts to.
    /// </summary>
    public interface ISAPIInventoryTransaction : IInventoryTransaction, IAggregateRoot
    {
        InventoryEntryType EntryType { get; set; }
        DateTime TransactionDate { get; set; }
        int ItemId { get; set; }
        int InventoryPoolId { get; set; }
        ISAPIInventoryPool TransactionInventoryPool { get; set; }
        int? AssetAccountId { get; set; }
        int? CostOfSalesAccountId { get; set; }
        int? BusinessEventId { get; set; }
    }

    /// <summary>A lot of an item held at one location at one cost; a negative pool holds stock sold before it was bought.</summary>
    public interface ISAPIInventoryPool : IAggregateRoot
    {
        int? ChangeCtr { get; set; }
        int ItemId { get; set; }
        int LocationId { get; set; }
        InventoryPoolType PoolType { get; set; }
        double Quantity { get; set; }
        decimal ActualCost { get; set; }
        bool IsClosed { get; set; }
    }

    public interface ISAPISequenceNumber : IAggregateRoot
    {
        int? ChangeCtr { get; set; }
        long LastNumber { get; set; }
    }

    public interface ISAPIIdentifierSequence
    {
        string Prefix { get; set; }
        string FormatSpecifier { get; set; }
        long MaxValue { get; set; }
        IdentifierSequenceEventType SequenceType { get; set; }
    }

    public interface ISAPIAccountIdentifierSequence : ISAPIIdentifierSequence, IAggregateRoot
    {
        int AccountId { get; set; }
    }

    /// <summary>An approval: a bank-feed transaction matched to a journal line.</summary>
    public interface ISAPIBankFeedJournalLine : IBankFeedJournalLine, IAggregateRoot
    {
        IJournalLine JournalLine { get; set; }
    }

    public interface ISAPIBankFeedTransaction : IAggregateRoot
    {
    }

    public interface ISAPITaxTransactionComponent : ITaxTransactionComponent
    {
    }

    public interface ISAPIWithheldComponent : ISAPITaxTransactionComponent, IWithheldComponent
    {
    }

    public interface ISAPIPostEventComponent : ISAPITaxTransactionComponent, IPostEventComponent
    {
    }
}
