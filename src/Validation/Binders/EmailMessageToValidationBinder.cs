/*
 * Pairs EmailMessageToValidationOperationContainer with the IEmailMessageTo notification type
 * through ObjectBinder and adds no members, so the base supplies everything.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class EmailMessageToValidationBinder : ObjectBinder<EmailMessageToValidationOperationContainer, IEmailMessageTo>
    {
    }
}
