/*
 * Fails a finance line that carries a nonzero amount but no account. Lines that are not
 * IFinanceLine pass. Lines with an AccountId pass. Lines whose Amount and AmountForeign are both
 * zero or missing also pass.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Utilities.API;
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class FinanceLineAmountButNoAccountRule<TLine> : ObjectRule<TLine>
         where TLine : class
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.FinanceLine_AmountButNoAccount;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, TLine line)
        {
            var financeLine = line as IFinanceLine;
            // Lines of other types pass, so the rule can be attached to any line type.
            if (financeLine == null)
            {
                return true;
            }

            // Only HasValue is tested, so any account id passes here, including 0.
            if (financeLine.AccountId.HasValue)
            {
                return true;
            }

            // A missing Amount or AmountForeign counts as zero.
            if (((financeLine.Amount?.Value).GetValueOrDefault() == Decimal.Zero) && (financeLine.AmountForeign.GetValueOrDefault() == Decimal.Zero))
            {
                return true;
            }

            // Example: Amount 50, AmountForeign null and AccountId null fails. Amount null and
            // AmountForeign 0 would have passed in the check above.
            return false;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
