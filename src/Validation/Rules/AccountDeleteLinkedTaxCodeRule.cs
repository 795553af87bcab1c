/*
 * Blocks deleting an account that any tax code uses as its collected account or its paid account.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class AccountDeleteLinkedTaxCodeRule : ObjectRule<IAccount>
	{
        #region Overrides

        public override ValidationCodes DefaultFailureCode
		{
			get { return ValidationCodes.TaxCodeHasLinkedAccount; }
		}

        public override Boolean Evaluate(IScopedDictionary context, IAccount value)
        {
			// Scans every tax code in the context, and one match on either account id fails the
			// rule. An empty set of tax codes lets it pass.
			return !context.GetTaxCodes().Values.Any(tc => tc.CollectedAccountId == value.Id || tc.PaidAccountId == value.Id);
		}

		#endregion

	}
}
