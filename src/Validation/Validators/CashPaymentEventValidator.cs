/*
 * Validates a cash payment event by collecting bound validation operations for the event and
 * everything under it into one flat list. DefaultBinder supplies a new
 * CashPaymentEventValidationBinder on each read. BindAggregateValidationOperations then appends,
 * line by line, operations from the line, tax transaction and tax component binders. The returned
 * list follows the order of the walk: the event first, then each line with its tax data before the
 * next line.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class CashPaymentEventValidator : AggregateValidator<ISAPICashPaymentEvent>
    {
        #region Overrides of AggregateValidator<ISAPICashPaymentEvent>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ISAPICashPaymentEvent> DefaultBinder
        {
            get { return new CashPaymentEventValidationBinder(); }
        }

        #endregion

        #region Overrides of AggregateValidator<ISAPICashPaymentEvent>

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary">The scoped dictionary.</param>
        /// <param name="cashPaymentEvent">The cash payment event.</param>
        /// <returns></returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, ISAPICashPaymentEvent cashPaymentEvent)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, cashPaymentEvent).ToList();                     
            foreach (var item in cashPaymentEvent.Lines)
            {
                // The cast matches the parameter type of the line binder.
                boundValidationOperations.AddRange(new CashPaymentEventLineValidationBinder().BindObject((ISAPICashPaymentEventLineBase)item));
                boundValidationOperations.AddRange(new TaxTransactionValidationBinder().BindObject(item.TaxTransaction));
                // Components are reached through TaxTransaction, so this check keeps the inner
                // loop from dereferencing a null transaction.
                if (item.TaxTransaction != null)
                {
                    foreach (var detail in item.TaxTransaction.Component)
                    {
                        boundValidationOperations.AddRange(new TaxTransactionComponentValidationBinder().BindObject(detail));    
                    }                    
                }
            }

            return boundValidationOperations;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CashPaymentEventValidator"/> class.
        /// </summary>
        public CashPaymentEventValidator()
        {
        }

        #endregion

    }
}
