// Stand-in for the platform's entity interfaces and enums (VALNEVIK.Huxley.API.Entities).
using System;
using VALNEVIK.Huxley.API.Core;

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
    }
}
