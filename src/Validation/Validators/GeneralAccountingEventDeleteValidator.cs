using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Checks whether a general accounting event may be deleted, using delete rules rather than the
    /// save rules of the event validator.
    /// </summary>
    public class GeneralAccountingEventDeleteValidator : AggregateValidator<IGeneralAccountingEvent>
    {
        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IGeneralAccountingEvent> DefaultBinder
        {
            get { return new GeneralAccountingEventDeleteValidationBinder(); }
        }

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="generalAccountingEvent"> The general accounting event.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, IGeneralAccountingEvent generalAccountingEvent)
        {
            // Lines are not bound, so only event-level delete rules apply.
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, generalAccountingEvent).ToList();
            return boundValidationOperations;
        }
    }
}
