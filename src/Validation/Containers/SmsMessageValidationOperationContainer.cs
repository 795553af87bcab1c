/*
 * Lists the checks for an ISmsMessage, all of them on its FromName property, and builds a new
 * array each time ValidationOperations is read.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public class SmsMessageValidationOperationContainer : ValidationOperationContainer<ISmsMessage>
    {
        public override IEnumerable<IValidationOperation<ISmsMessage>> ValidationOperations
        {
            get
            {
                // FromName gets the same five rules as in the email profile container, but the
                // number passed to StringMaxLengthRule here is 40 instead of 255.
                return new IValidationOperation<ISmsMessage>[]
                {
                    //FromName
                    MakePropertyRule(new StringRequiredRule(), a => a.FromName),
                    MakePropertyRule(new StringNoLeadingSpacesRule(), a => a.FromName),
                    MakePropertyRule(new StringNoTrailingSpacesRule(), a => a.FromName),
                    MakePropertyRule(new StringMinLengthRule(), a => a.FromName, 1),
                    MakePropertyRule(new StringMaxLengthRule(), a => a.FromName, 40)
                };
            }
        }
    }
}
