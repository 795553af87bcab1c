/*
 * Lists the checks for one SMS recipient, an ISmsMessageTo, covering ToName, ToPhoneNumber and
 * Content. Each entry pairs a rule object with a property selector, and the length rules also take
 * a number. A new array is built on every read of ValidationOperations.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public class SmsMessageToValidationOperationContainer : ValidationOperationContainer<ISmsMessageTo>
    {
        public override IEnumerable<IValidationOperation<ISmsMessageTo>> ValidationOperations
        {
            get
            {
                // ToName has no StringRequiredRule or StringMinLengthRule entry, unlike
                // ToPhoneNumber and Content. The numbers given to StringMaxLengthRule are 40 for
                // ToName, 20 for ToPhoneNumber and 160 for Content, and the group headed Body
                // reads the Content property.
                return new IValidationOperation<ISmsMessageTo>[]
                {
                    //ToName
                    MakePropertyRule(new StringNoLeadingSpacesRule(), a => a.ToName),
                    MakePropertyRule(new StringNoTrailingSpacesRule(), a => a.ToName),
                    MakePropertyRule(new StringMaxLengthRule(), a => a.ToName, 40),

                    //ToPhoneNumber
                    MakePropertyRule(new StringRequiredRule(), a => a.ToPhoneNumber),
                    MakePropertyRule(new StringNoLeadingSpacesRule(), a => a.ToPhoneNumber),
                    MakePropertyRule(new StringNoTrailingSpacesRule(), a => a.ToPhoneNumber),
                    MakePropertyRule(new StringMinLengthRule(), a => a.ToPhoneNumber, 1),
                    MakePropertyRule(new StringMaxLengthRule(), a => a.ToPhoneNumber, 20),

                    //Body
                    MakePropertyRule(new StringRequiredRule(), a => a.Content),
                    MakePropertyRule(new StringNoLeadingSpacesRule(), a => a.Content),
                    MakePropertyRule(new StringNoTrailingSpacesRule(), a => a.Content),
                    MakePropertyRule(new StringMinLengthRule(), a => a.Content, 1),
                    MakePropertyRule(new StringMaxLengthRule(), a => a.Content, 160)
                };
            }
        }
    }
}
