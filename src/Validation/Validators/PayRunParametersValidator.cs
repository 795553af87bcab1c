/*
 * Validates pay run parameters together with their Filter and LeaveInAdvance sub-objects. The
 * parameters' own operations come from the inherited BindObjectValidationOperations. They are
 * followed by PayRunFilterValidationBinder operations for Filter and
 * PayRunLeaveInAdvanceValidationBinder operations for LeaveInAdvance.
 * PayRunLeaveInAdvanceValidator uses that same binder as its default.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.PayrollAU;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
   public class PayRunParametersValidator : AggregateValidator<IPayRunParameters>
    {
        #region Overrides of AggregateValidator<IPayRunParameters>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IPayRunParameters> DefaultBinder
        {
            get { return new PayRunParametersValidationBinder(); }
        }

        #endregion
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, IPayRunParameters payRunParameters)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, payRunParameters).ToList();
            // Both sub-objects are passed to their binders as they are, with no null check in this
            // method. The order is fixed: parameters, then filter, then leave in advance.
            boundValidationOperations.AddRange(new PayRunFilterValidationBinder().BindObject(payRunParameters.Filter));
            boundValidationOperations.AddRange(new PayRunLeaveInAdvanceValidationBinder().BindObject(payRunParameters.LeaveInAdvance));
            return boundValidationOperations;
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PayRunParametersValidator"/> class.
        /// </summary>
        public PayRunParametersValidator()
        {
        }

        #endregion
    }   
}
