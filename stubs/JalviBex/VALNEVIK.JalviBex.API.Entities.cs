// Stand-in for the product's journal entity interfaces (VALNEVIK.JalviBex.API.Entities): a posted
// journal transaction and its lines. They sit with the platform stand-ins because the platform's
// bank-feed match (ISAPIBankFeedJournalLine) refers to the journal line.
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.API.Entities
{
    public enum JStatus
    {
        Unposted,
        Posted,
    }

    /// <summary>A journal transaction: the balanced lines one business event posts.</summary>
    public interface IJournalTransaction : IAggregateRoot
    {
        SourceJournalType JournalType { get; set; }
        JStatus EntryStatus { get; set; }
        DateTime? DateOccurred { get; set; }
        DateTime? DatePosted { get; set; }
        bool Is13Period { get; set; }
        string Description { get; set; }
        string EventIdentifier { get; set; }
        int? ForeignCurrencyId { get; set; }
        string ForeignCurrencyCode { get; set; }
        int? BusinessEventId { get; set; }
        IBusinessEventBase BusinessEvent { get; set; }
        IList<IJournalLine> JournalLines { get; set; }
        int? GroupId { get; set; }
        int AuditOperationType { get; set; }
        DateTime AuditDateOccurred { get; set; }
        Guid SessionId { get; set; }
        int UserId { get; set; }
        byte[] RowHash { get; set; }
    }

    /// <summary>One line of a journal transaction: an amount posted to one side of an account.</summary>
    public interface IJournalLine : IBusinessObject
    {
        int? AccountId { get; set; }
        int? JobId { get; set; }
        IMutableAmount Amount { get; set; }
        decimal AmountForeign { get; set; }
        bool IsCredit { get; set; }
        string Description { get; set; }
        decimal? UnitCount { get; set; }
        bool Cleared { get; set; }
        DateTime? ReconciledDate { get; set; }
        IJournalTransaction JournalParent { get; set; }
        IBankFeedJournalLine BankFeedJournalLine { get; set; }
    }
}
