namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    using BrightSword.SwissKnife;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.DTO;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Utilities;
    using VALNEVIK.Huxley.Utilities.API;
    using System.Linq;

    internal class TransactionLinesBalancedRule : ObjectRule<IGeneralAccountingEvent>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.TransactionLinesNotBalanced; }
        }

        /// <summary>
        /// Balance the lines where debits match credits.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="generalAccountingEvent">The general accounting event.</param>
        /// <returns></returns>
        /// <example>
        /// Debit = +, Credit = -
        /// Debit + Credit = 0 ; then return true; otherwise return false
        /// </example>
        public override bool Evaluate(IScopedDictionary context, IGeneralAccountingEvent generalAccountingEvent)
        {
            // Each tax-inclusive amount is signed, with debits positive and credits negative.
            // Example: debit 110 and credit 110 sum to 0.
            var balanceAmount = generalAccountingEvent.Lines
                .Select(a => new
                {
                    line = a,
                    inclusiveAmount = (a.Amount.Value + a.TaxTransaction.Maybe(b => b.EffectiveTaxAmount.Value, 0))
                })
                .Select(a => a.line.IsCredit ? -a.inclusiveAmount : a.inclusiveAmount)
                .Sum();

            // The sum is rounded to 4 places before the exact zero test, so a residue below
            // 0.00005 still counts as balanced.
            balanceAmount = decimal.Round(balanceAmount, 4);

            // If balancing not found then fail.
            return balanceAmount == 0;
        }
    }
}
