using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Records purchases (bills): their journal, the stock they bring in and the supplier's history.
    /// </summary>
    public interface IPurchaseEventService : IBaseTransferEventService<ISAPIPurchaseEvent>
    {
    }
}
