/*
 * Validates company preferences and adds checks for the default send-email profile only when the
 * company uses online email. The preferences' own operations come from the inherited
 * BindObjectValidationOperations. CompanySendEmailProfileValidationBinder operations for the
 * profile are appended after them when that condition holds. DefaultBinder hands out a new
 * CompanyPreferencesValidatorBinder on each access.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class CompanyPreferencesValidator : AggregateValidator<IIntCompanyPreferences>
    {
        #region Overrides of ObjectValidator<IObjectBinder<IIntCompanyPreferences>>

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="companyPreferences"> The company preferences.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, IIntCompanyPreferences companyPreferences)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, companyPreferences).ToList();
            // Both conditions must hold. A profile with IsOnlineEmail false, or IsOnlineEmail true
            // with no profile, adds no profile operations. The null check also keeps the binder
            // from receiving a null profile.
            if (companyPreferences.DefaultSendEmailProfile != null && companyPreferences.IsOnlineEmail)
            {
                boundValidationOperations.AddRange(
                    new CompanySendEmailProfileValidationBinder().BindObject(
                        companyPreferences.DefaultSendEmailProfile));
            }
            // Preference operations come first, followed by any profile operations.
            return boundValidationOperations;
        }

        #region Overrides of ObjectValidator<IObjectBinder<IIntCompanyPreferences>>

        protected override IObjectBinder<IIntCompanyPreferences> DefaultBinder
        {
            get { return new CompanyPreferencesValidatorBinder(); }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompanyPreferencesValidator"/> class.
        /// </summary>
        public CompanyPreferencesValidator()
        {
        }

        #endregion

    }
}
