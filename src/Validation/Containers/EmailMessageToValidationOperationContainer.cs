/*
 * Defines the checks for one email recipient. ToEmail gets required, email-format,
 * no-leading-space, no-trailing-space and minimum-length rules. ToName gets only the required
 * rule.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  internal class EmailMessageToValidationOperationContainer : ValidationOperationContainer<IEmailMessageTo>
  {
    public override IEnumerable<IValidationOperation<IEmailMessageTo>> ValidationOperations
    {
      get
      {
        return new List<IValidationOperation<IEmailMessageTo>>
        {
          MakePropertyRule(new StringRequiredRule(),  _ => _.ToEmail),
          MakePropertyRule(new EmailFormatRule(), _ => _.ToEmail),  
          MakePropertyRule(new StringNoLeadingSpacesRule(), _ => _.ToEmail),
          MakePropertyRule(new StringNoTrailingSpacesRule(), _ => _.ToEmail),
          MakePropertyRule(new StringMinLengthRule(), _ => _.ToEmail, 1),

          MakePropertyRule(new StringRequiredRule(),  _ => _.ToName),
        };
      }
    }
  }
}
