/*
 * Checks each address in a delimited list of emails, reusing EmailFormatRule for every entry.
 */
using System;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmailsFormatRule : PropertyRule<string, char>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.EmailFormatIncorrect;

        public override bool Evaluate(IScopedDictionary context, string emailsRaw, char delimiter)
        {
            if (string.IsNullOrWhiteSpace(emailsRaw)) return true;

            var emails = emailsRaw.Split(delimiter).Where(t => !string.IsNullOrWhiteSpace(t));
            var emilValidator = new EmailFormatRule();
            // A null or blank input passes, and so does a list of only delimiters, since All is
            // true on an empty sequence.
            return emails.All(email => emilValidator.Evaluate(context, email));
        }
    }
}
