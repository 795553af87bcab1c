/*
 * Declares two AddBusinessOperation overloads: one for any business operation and one typed to a
 * notification request operation.
 */
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface INotificationService
    {
        IBusinessOperation AddBusinessOperation(IBusinessOperation businessOperation);

        IBusinessOperation AddBusinessOperation(NotificationRequestBusinessOperation notificationRequest);
    }
}
