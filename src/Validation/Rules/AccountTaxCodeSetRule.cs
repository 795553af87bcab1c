/*
 * Requires every non-header account to carry a tax code and fails with
 * CannotSaveAccountWithNoDefaultTaxCode. Header accounts pass whatever their tax code.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class AccountTaxCodeSetRule : ObjectRule<IAccount>
	{
		#region Overrides

		public override ValidationCodes DefaultFailureCode
		{
			get { return ValidationCodes.CannotSaveAccountWithNoDefaultTaxCode; }
		}

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            //Every account type apart from header accounts must have at least one tax-code at the account level
            if (value.IsHeader)
                return true;

            // Passes only when TaxCodeId has a value. Only the presence of the id is tested, not
            // whether it names an existing tax code.
            return value.TaxCodeId.HasValue;

        }

        #endregion
    }

}
