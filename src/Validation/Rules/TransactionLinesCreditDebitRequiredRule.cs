/*
 * Fails a general accounting event when every line's amount is zero or missing and all lines fall
 * on one side, either all credit or all debit. An event with any non-zero amount or with mixed
 * sides passes, as does one whose Lines is null.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    internal class TransactionLinesCreditDebitRequiredRule : ObjectRule<IGeneralAccountingEvent>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.TransactionLinesCreditDebitRequired;
            }
        }

        public override bool Evaluate(IScopedDictionary context, IGeneralAccountingEvent generalAccountingEvent)
        {
            // A null Lines skips the check, but an empty collection does not. All returns true on
            // no elements, so an event with zero lines fails.
            if (generalAccountingEvent.Lines != null)
            {
                // ReSharper disable once PossibleMultipleEnumeration
                if (generalAccountingEvent.Lines.All(l => (l.Amount?.Value).GetValueOrDefault() == decimal.Zero))
                {
                    // ReSharper disable once PossibleMultipleEnumeration
                    if (generalAccountingEvent.Lines.All(l => l.IsCredit) || generalAccountingEvent.Lines.All(l => l.IsCredit == false))
                    {
                        // Example: two lines with amount 0, both with IsCredit true, return false
                        // here. Making one of them a debit, or giving either a non-zero amount,
                        // lets the event pass.
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
