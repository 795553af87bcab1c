using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Records sales (invoices): their journal, the stock they take and the customer's history.
    /// </summary>
    public interface ISaleEventService : IBaseTransferEventService<ISAPISaleEvent>
    {
    }
}
