/*
 * Defines the checks for an outgoing email message. FromEmail, FromName and Subject each get
 * required, spacing and minimum-length rules. FromEmail also gets a format rule, and both sender
 * fields get a maximum length of 255. One object rule receives the whole message with a byte
 * limit.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  internal class EmailMessageValidationOperationContainer : ValidationOperationContainer<IEmailMessage>
  {
    /// <summary>
    /// Byte limit handed to the attachments rule below; as a const it is fixed at compile time and
    /// shared by every instance.
    /// </summary>
    private const long EmailContainerSizeLimitInBytes = 7653245;

    public override IEnumerable<IValidationOperation<IEmailMessage>> ValidationOperations
    {
      get
      {
        return new List<IValidationOperation<IEmailMessage>>
        {
          MakePropertyRule(new EmailFormatRule(), _ => _.FromEmail), 
          MakePropertyRule(new StringRequiredRule(), _ => _.FromEmail),
          MakePropertyRule(new StringNoLeadingSpacesRule(), _ => _.FromEmail),
          MakePropertyRule(new StringNoTrailingSpacesRule(), _ => _.FromEmail),
          MakePropertyRule(new StringMinLengthRule(), _ => _.FromEmail, 1),
          MakePropertyRule(new StringMaxLengthRule(), _ => _.FromEmail, 255),

          MakePropertyRule(new StringRequiredRule(), _ => _.FromName),
          MakePropertyRule(new StringNoLeadingSpacesRule(), _ => _.FromName),
          MakePropertyRule(new StringNoTrailingSpacesRule(), _ => _.FromName),
          MakePropertyRule(new StringMinLengthRule(), _ => _.FromName, 1),
          MakePropertyRule(new StringMaxLengthRule(), _ => _.FromName, 255),

          MakePropertyRule(new StringRequiredRule(), _ => _.Subject),
          MakePropertyRule(new StringNoLeadingSpacesRule(), _ => _.Subject),
          MakePropertyRule(new StringNoTrailingSpacesRule(), _ => _.Subject),
          MakePropertyRule(new StringMinLengthRule(), _ => _.Subject, 1),

          MakeObjectRule(new EmailMessageAttachmentsMaxLengthRule(), _ => _, EmailContainerSizeLimitInBytes),
        };
      }
    }
  }
}
