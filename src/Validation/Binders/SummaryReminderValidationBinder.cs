/*
 * Pairs SummaryReminderValidationOperationContainer with the INotificationDetails notification
 * type through ObjectBinder and declares no members, so the base supplies everything.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class SummaryReminderValidationBinder : ObjectBinder<SummaryReminderValidationOperationContainer, INotificationDetails>
    {
    }
}
