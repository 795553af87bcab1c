/*
 * Fails an account id whose account the IsPostable extension rejects. A null id passes, and so
 * does an id with no account found, so this rule judges only accounts that exist.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class FinanceLinePostableAccountRule : PropertyRule<int?>
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.FinanceTransactionMustHavePostableAccount;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, int? value)
        {
            if(!value.HasValue)
            {
                return true;
            }

            var accountProjection = context.GetAccountById<IAccountValidationProjection>(value);
            if (accountProjection == null)
            {
                // Unknown accounts pass here, and this rule does not report them.
                return true;
            }

            // The postable test comes from the IsPostable extension in the Extensions namespace
            // and is not repeated here.
            if (accountProjection.IsPostable())
            {
                return true;
            }

            // Fails only for a resolved account that IsPostable rejects.
            return false;
        }


        #endregion

        #region Private Methods

        #endregion
    }
}
