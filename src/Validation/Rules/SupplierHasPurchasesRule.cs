/*
 * Warns when a transfer event's card is a supplier that purchases already refer to.
 * GetInitializationOperations yields an IsSupplierInPurchaseInitializationOperation with a
 * callback that calls SetKey on the event's Id and AccountId. Evaluate later reads the boolean
 * scoped under Key and fails when it is true, so its result depends on that initialization having
 * run first.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    /// <summary>
    /// Warns about updating a supplier that is linked to purchases; the decision comes from the
    /// initialization operation.
    /// </summary>
    public class SupplierHasPurchasesRule<TEntity> : DatabaseRule<TEntity>
        where TEntity : ISAPIBaseTransferEvent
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
                return ValidationCodes.SupplierIsLinkedToPurchasesNoUpdate;
            }
        }

        public override Severity Severity
        {
            get
            {
                return Severity.Warning;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Yields exactly one operation for each instance. The SetKey call sits inside a lambda, so
        /// Id and AccountId are read when the operation invokes it, not when it is created.
        /// </summary>
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TEntity instance)
        {
            yield return new IsSupplierInPurchaseInitializationOperation<TEntity>(instance,
                                                                                  () => SetKey(instance.Id, instance.AccountId));
        }

        /// <summary>
        /// Warns when the event's card is a supplier that purchases already refer to.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, TEntity transferEvent)
        {
            // Passes for a null event or a null CardId. It also passes when the card cannot be
            // found, because the null-conditional yields null, which is not Supplier, and when the
            // card's Type is anything other than Supplier.
            if (transferEvent?.CardId == null || context.GetCardById<ICardValidationProjection>(transferEvent.CardId)?.Type != CardType.Supplier)
                return true;

            // Passes when the scoped value under Key is false, and fails when it is true.
            return !context.GetScopedValue(Key, true);
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
