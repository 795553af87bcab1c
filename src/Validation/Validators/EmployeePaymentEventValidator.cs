/*
 * Validates an employee payment event using only the event's own bound operations, without walking
 * lines or other child objects. DefaultBinder returns a new EmployeePaymentEventValidationBinder
 * each time it is read.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{    
    public class EmployeePaymentEventValidator : AggregateValidator<ISAPIEmployeePaymentEvent>
    {
        #region Overrides of AggregateValidator<ISAPIEmployeePaymentEvent>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ISAPIEmployeePaymentEvent> DefaultBinder
        {
            get { return new EmployeePaymentEventValidationBinder(); }
        }

        #endregion
        /// <summary>
        /// Returns the result of BindObjectValidationOperations for the event, copied into a List
        /// to fit the IList return type.
        /// </summary>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, ISAPIEmployeePaymentEvent employeePaymentTemplate)
        {
            // No further AddRange calls follow, so the count equals whatever the object-level
            // binding produced.
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, employeePaymentTemplate).ToList();
            return boundValidationOperations;
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmployeePaymentEventValidator"/> class.
        /// </summary>
        public EmployeePaymentEventValidator()
        {
        }

        #endregion
    }   
}
