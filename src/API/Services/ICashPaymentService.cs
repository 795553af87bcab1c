using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Records, changes, reverses and deletes cash payments.
    /// </summary>
    public interface ICashPaymentService : IBaseTransferEventService<ISAPICashPaymentEvent>
    {
    }
}
