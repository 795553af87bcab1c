using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Records, changes, reverses and deletes cash receipts.
    /// </summary>
    public interface ICashReceiptService : IBaseTransferEventService<ISAPICashReceiptEvent>
    {
    }
}
