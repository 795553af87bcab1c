/*
 * Supplies the list of checks run against an ICompanySendEmailProfile: each entry pairs a rule
 * object with a selector for FromName, ReplyToEmail or CctoEmail, and the length rules also take a
 * number. The base ValidationOperationContainer reads the ValidationOperations property, and the
 * getter builds a fresh array every time it is read, so no state is shared between reads.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    class CompanySendEmailProfileValidationOperationContainer : ValidationOperationContainer<ICompanySendEmailProfile>
    {
        /// <summary>
        /// Overrides the base member and returns the entries typed as the interface, in the order
        /// they are written below.
        /// </summary>
        public override IEnumerable<IValidationOperation<ICompanySendEmailProfile>> ValidationOperations
        {
            get
            {
                // FromName and ReplyToEmail both get StringRequiredRule and StringMinLengthRule
                // with 1, but CctoEmail gets neither, only the format, 255 length and spacing
                // entries.
                return new IValidationOperation<ICompanySendEmailProfile>[]
                {
                    //FromName
                    MakePropertyRule(new StringRequiredRule(), a => a.FromName),
                    MakePropertyRule(new StringNoLeadingSpacesRule(), a => a.FromName),
                    MakePropertyRule(new StringNoTrailingSpacesRule(), a => a.FromName),
                    MakePropertyRule(new StringMinLengthRule(), a => a.FromName, 1),
                    MakePropertyRule(new StringMaxLengthRule(), a => a.FromName, 255), 

                    //ReplyTo
                    MakePropertyRule(new EmailFormatRule(), a => a.ReplyToEmail),
                    MakePropertyRule(new StringRequiredRule(), a => a.ReplyToEmail),
                    MakePropertyRule(new StringMinLengthRule(), a => a.ReplyToEmail, 1),
                    MakePropertyRule(new StringMaxLengthRule(), a => a.ReplyToEmail, 255),
                    MakePropertyRule(new StringNoLeadingSpacesRule(), a => a.ReplyToEmail),
                    MakePropertyRule(new StringNoTrailingSpacesRule(), a => a.ReplyToEmail),

                    //Cc
                    MakePropertyRule(new EmailFormatRule(), a => a.CctoEmail),
                    MakePropertyRule(new StringMaxLengthRule(), a => a.CctoEmail, 255),
                    MakePropertyRule(new StringNoLeadingSpacesRule(), a => a.CctoEmail),
                    MakePropertyRule(new StringNoTrailingSpacesRule(), a => a.CctoEmail)
                };
            }
        }
    }
}
