using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Core.Authentication;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Validates a superannuation fund with its own rules only.
    /// </summary>
    public class SuperannuationFundValidator : AggregateValidator<ISuperannuationFund>
    {
        #region Overrides of ObjectValidator<ISuperannuationFund>
        
        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ISuperannuationFund> DefaultBinder
        {
            get { return new SuperannuationFundValidationBinder(); }
        }

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary">The scoped dictionary.</param>
        /// <param name="superFund">The superannuation fund.</param>
        /// <returns></returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, ISuperannuationFund superFund)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, superFund).ToList();                     
            return boundValidationOperations;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SuperannuationFundValidator"/> class.
        /// </summary>
        public SuperannuationFundValidator()
        {
        }

        #endregion
    }
}
