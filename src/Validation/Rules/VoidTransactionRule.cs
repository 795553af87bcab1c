using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.PeriodClosingValidation;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Reports as a warning, not an error.
    /// </summary>
    public class VoidTransactionRule<TEntity>: ObjectRule<TEntity>
        where TEntity : IBaseTransferEvent
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.BusinessEventCreditCardSaleCannotBeUndone; }
        }

        /// <summary>
        /// Warning severity lets the operation proceed while still reporting the issue.
        /// </summary>
        public override Severity Severity
        {
            get { return Severity.Warning; }
        }

        /// <summary>
        /// Voiding a saved transaction (its amount set to zero) cannot be undone, so it warns.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, TEntity transferEvent)
        {
            return transferEvent.IsNew || transferEvent.Amount == null || transferEvent.Amount.Value != decimal.Zero;
        }
    }
}
