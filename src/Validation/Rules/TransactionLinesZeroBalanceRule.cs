/*
 * Fails a general accounting event whose lines add up to nothing. Each line's tax-inclusive amount
 * goes, as an absolute value, to the credit or debit side by its flag and sign. Failure needs the
 * sides to balance and a side to be zero, which together mean both totals round to zero, as with
 * no lines.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    using BrightSword.SwissKnife;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.DTO;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Utilities;
    using VALNEVIK.Huxley.Utilities.API;

    internal class TransactionLinesZeroBalanceRule : ObjectRule<IGeneralAccountingEvent>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.TransactionLinesZero; }
        }

        /// <summary>
        /// Fails when the lines balance and the credit or debit total is zero.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="generalAccountingEvent">The general accounting event.</param>
        /// <returns></returns>
        public override bool Evaluate(IScopedDictionary context, IGeneralAccountingEvent generalAccountingEvent)
        {
            decimal creditAmount = 0;
            decimal debitAmount = 0;

            var iGeneralAccountingEventLines = generalAccountingEvent.Lines;
            foreach (var generalAccountingEventLine in iGeneralAccountingEventLines)
            {
                // A line with no tax transaction adds 0 tax, so amount 100 with tax 10 gives 110.
                var inclusiveAmount = generalAccountingEventLine.Amount.Value + generalAccountingEventLine.TaxTransaction.Maybe(a => a.EffectiveTaxAmount.Value, 0);
                // A negative amount switches side: a credit line of -5 adds 5 to debits.
                if (generalAccountingEventLine.IsCredit && inclusiveAmount >= 0 || !generalAccountingEventLine.IsCredit && inclusiveAmount < 0)
                {
                    creditAmount += inclusiveAmount >= 0 ? inclusiveAmount : -inclusiveAmount;
                }
                else
                {
                    debitAmount += inclusiveAmount >= 0 ? inclusiveAmount : -inclusiveAmount;
                }
            }

            creditAmount = decimal.Round(creditAmount, 4);
            debitAmount = decimal.Round(debitAmount, 4);

            // Credits 110 and debits 110 balance with both sides nonzero, so the rule passes.
            var balanceAmount = decimal.Round(creditAmount - debitAmount, 4);

            // If the lines balance and either side sums to zero then fail.
            return balanceAmount != 0 || (creditAmount != 0 && debitAmount != 0);


        }
    }
}
