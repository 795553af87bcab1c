/*
 * Pairs EmailMessageValidationOperationContainer with the IEmailMessage notification type through
 * ObjectBinder and declares no members, leaving behaviour to the base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class EmailMessageValidationBinder : ObjectBinder<EmailMessageValidationOperationContainer, IEmailMessage>
    {
    }
}
