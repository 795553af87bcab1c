using System.Net.Mail;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Core.Authentication;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Validates a send email profile with its own rules; it is also bound from company preferences
    /// when online email is on.
    /// </summary>
    public class CompanySendEmailProfileValidator : AggregateValidator<ICompanySendEmailProfile>
    {
        #region Overrides of ObjectValidator

        /// <summary>
        /// Binds the aggregate validation operators for the send email profile.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="companySendEmailProfile"> The company send email profile.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, ICompanySendEmailProfile companySendEmailProfile)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, companySendEmailProfile).ToList();
            return boundValidationOperations;
        }

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ICompanySendEmailProfile> DefaultBinder
        {
            get { return new CompanySendEmailProfileValidationBinder(); }
        }

        #endregion
    }
}
