// Stand-in for the platform's service event interfaces (VALNEVIK.Huxley.Services.API.Events).
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPIBaseTransferEvent : IBusinessEventBase
    {
        int? CardId { get; set; }
        int? AccountId { get; set; }
        string EventId { get; set; }
    }
}
