/*
 * Validates a general accounting event by flattening validation operations for the event, each
 * line, each line's tax transaction and each tax component into one list. For foreign general
 * journals, a further tax transaction binder is applied to each line. The list keeps the order of
 * the walk, so all operations for one line sit together before those of the next line.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class GeneralAccountingEventValidator : AggregateValidator<IGeneralAccountingEvent>
    {
        #region Overrides of AggregateValidator<IGeneralAccountingEvent>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IGeneralAccountingEvent> DefaultBinder
        {
            get { return new GeneralAccountingEventValidationBinder(); }
        }

        #endregion
        #region Overrides of AggregateValidator<IGeneralAccountingEvent>

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="generalAccountingEvent"> The general accounting event.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, IGeneralAccountingEvent generalAccountingEvent)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, generalAccountingEvent).ToList();
            // Lines must be non-null, and with no lines only the event-level operations are
            // returned.
            foreach (var item in generalAccountingEvent.Lines)
            {
                boundValidationOperations.AddRange(new GeneralAccountingEventLineValidationBinder().BindObject(item));
                boundValidationOperations.AddRange(new TaxTransactionValidationBinder().BindObject(item.TaxTransaction));
                // The flag belongs to the event rather than the line, so it applies to every line
                // alike. Example: a foreign journal with two lines, each holding one component,
                // yields for each line the line operations, tax operations, foreign tax operations
                // and then component operations.
                if (generalAccountingEvent.IsForeignGeneralJournal)
                {
                    boundValidationOperations.AddRange(new GeneralAccountingEventLineTaxTransactionValidationBinder().BindObject(item.TaxTransaction));    
                }
                
                // This check guards the component loop, which dereferences TaxTransaction.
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
    }
}
