using System.Linq;
using System.Xml.Serialization;
using VALNEVIK.JalviBex.BusinessLayer.Utilities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using Guard = VALNEVIK.Huxley.Utilities.API.Guard;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Requires the signed sum of a general accounting event's lines, including tax, to be zero
    /// after rounding to four decimal places. Any other value leaves the balance at zero, so it
    /// passes.
    /// </summary>
    internal class TransactionLinesBalancedRule<TEntity> : ObjectRule<TEntity>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JournalLinesMustBalanceCredit; }
        }

        public override bool Evaluate(IScopedDictionary context, TEntity value)
        {
            var balance = 0m;

            if (value is IGeneralAccountingEvent accountingEvent)
            {
                // Credits count as negative and debits as positive. When a foreign currency is
                // set, the foreign amounts are used. A missing amount counts as zero on both paths.
                balance =
                    accountingEvent.Lines.Select(
                            line => new {line, isForeign = accountingEvent.ForeignCurrencyId.GetValueOrDefault(0) != 0})
                        .Select(a => new
                        {
                            a.line, realAmount = a.isForeign
                                ? (a.line.AmountForeign.GetValueOrDefault(decimal.Zero)) + (a.line.TaxTransaction?.EffectiveTaxAmountForeign ?? decimal.Zero)
                                : ((a.line.Amount?.Value).GetValueOrDefault() + (a.line.TaxTransaction?.EffectiveTaxAmount.Value ?? decimal.Zero))
                        })
                        .Sum(a => a.line.IsCredit ? -a.realAmount : a.realAmount);
            }

            // decimal.Round uses banker's rounding. A residue of 0.00004 or 0.00005 becomes 0.0000
            // and passes, while 0.00015 becomes 0.0002 and fails. For example, debit 100 plus tax
            // 10 against credit 110 sums to 0.
            balance = decimal.Round(balance, 4);

            return balance == 0.0m;
        }
    }
}
