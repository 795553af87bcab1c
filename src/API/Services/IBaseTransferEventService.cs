using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Records events that move money to or from one account (spend money, receive money, ...).
    /// </summary>
    public interface IBaseTransferEventService<in TIEvent> : IEventService<TIEvent>
        where TIEvent : class, IBaseTransferEvent
    {
    }
}
