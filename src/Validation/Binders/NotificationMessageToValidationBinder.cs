/*
 * Pairs SmsMessageToValidationOperationContainer with ISmsMessageTo through ObjectBinder and
 * declares no members, so the base supplies everything.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    using Containers;

    internal class NotificationMessageToValidationBinder : ObjectBinder<SmsMessageToValidationOperationContainer, ISmsMessageTo>
    {
    }
}
