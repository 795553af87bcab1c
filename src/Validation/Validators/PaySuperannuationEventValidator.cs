/*
 * Validates a pay superannuation event and all of its lines, returning one list of bound
 * operations. The event's own operations come first, from the inherited
 * BindObjectValidationOperations, while DefaultBinder supplies a new
 * PaySuperannuationEventValidationBinder. Each line then adds its
 * PaySuperannuationEventLineValidationBinder operations in line order. Unlike the cash and journal
 * validators, this one walks no tax data.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{    
    public class PaySuperannuationEventValidator : AggregateValidator<IPaySuperannuationEvent>
    {
        #region Overrides of AggregateValidator<IPaySuperannuationEvent>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IPaySuperannuationEvent> DefaultBinder
        {
            get { return new PaySuperannuationEventValidationBinder(); }
        }

        #endregion

        #region Overrides of AggregateValidator<IPaySuperannuationEvent>

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary">The scoped dictionary.</param>
        /// <param name="paySuperEvent">The pay superannuation event.</param>
        /// <returns></returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, IPaySuperannuationEvent paySuperEvent)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, paySuperEvent).ToList();                     
            // Lines must be non-null, and an empty collection returns only the event-level
            // operations. Example: three lines give the event operations followed by three groups
            // of line operations, one per line in collection order.
            foreach (var item in paySuperEvent.Lines)
            {
                // A new binder is created for each line, so no binder instance is carried from one
                // line to the next.
                boundValidationOperations.AddRange(new PaySuperannuationEventLineValidationBinder().BindObject(item));
            }

            return boundValidationOperations;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PaySuperannuationEventValidator"/> class.
        /// </summary>
        public PaySuperannuationEventValidator()
        {
        }

        #endregion
    }
}
