/*
 * Validates notification details with a single rule on CustomerId, a ValueNotDefaultRule typed for
 * System.Guid.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  internal class SummaryReminderValidationOperationContainer : ValidationOperationContainer<INotificationDetails>
  {
    public override IEnumerable<IValidationOperation<INotificationDetails>> ValidationOperations
    {
      get
      {
        return new List<IValidationOperation<INotificationDetails>>
        {
           MakePropertyRule(new ValueNotDefaultRule<System.Guid>(), _ => _.CustomerId),
        };
      }
    }
  }
}
