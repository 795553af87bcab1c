/*
 * Validates a cash receipt event by gathering bound validation operations for the event, its lines
 * and, when present, its payment banking details into one list. The event's own operations come
 * first, from the inherited BindObjectValidationOperations. Each line then adds its line
 * operations and, only if it has one, its tax transaction's operations. Tax components are not
 * walked here, unlike in the cash payment validator.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class CashReceiptEventValidator : AggregateValidator<ISAPICashReceiptEvent>
    {
        #region Overrides of AggregateValidator<ISAPICashReceiptEvent>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ISAPICashReceiptEvent> DefaultBinder
        {
            get { return new CashReceiptEventValidationBinder(); }
        }

        #endregion

        #region Overrides of AggregateValidator<ISAPICashReceiptEvent>

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary">The scoped dictionary.</param>
        /// <param name="cashReceiptEvent">The cash receipt event.</param>
        /// <returns></returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, ISAPICashReceiptEvent cashReceiptEvent)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, cashReceiptEvent).ToList();                     
            foreach (var item in cashReceiptEvent.Lines)
            {
                boundValidationOperations.AddRange(new CashReceiptEventLineValidationBinder().BindObject((ISAPICashReceiptEventLineBase)item));
                // A line without a tax transaction contributes only its line-level operations.
                if (item.TaxTransaction != null)
                {
                    boundValidationOperations.AddRange(new TaxTransactionValidationBinder().BindObject(item.TaxTransaction));
                }
            }

            // Because && short-circuits, PaymentMethodId is read only when banking details exist.
            // Example: details whose payment method id reports IsNew() add nothing, while details
            // whose id does not report IsNew() add the payment details operations at the end of
            // the list.
            if (cashReceiptEvent.PaymentBankingDetails != null && !cashReceiptEvent.PaymentBankingDetails.PaymentMethodId.IsNew())
            {
                boundValidationOperations.AddRange(new PaymentDetailsValidationBinder().BindObject(cashReceiptEvent.PaymentBankingDetails));
            }            

            return boundValidationOperations;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CashReceiptEventValidator"/> class.
        /// </summary>
        public CashReceiptEventValidator()
        {
        }

        #endregion
    }
}
