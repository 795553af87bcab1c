/*
 * Allows deletion of a business event only when the company preference ChangeableTransactions is
 * on. Otherwise it fails with PeriodIsClosedAndPreferenceForChangeTransactionsIsNotSet.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API.Services.Queries;
using VALNEVIK.Huxley.API.Criteria;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Utilities.DTO.Request;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.General;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	/// <summary>
	/// Evaluate never reads the entity, so TEntity needs no constraint.
	/// </summary>
	public class BusinessEventDeleteCanTransactionsBeChangedRule<TEntity> : ObjectRule<TEntity>
	{
		#region Overrides

		public override ValidationCodes DefaultFailureCode
		{
			get { return ValidationCodes.PeriodIsClosedAndPreferenceForChangeTransactionsIsNotSet; }
		}

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, TEntity businessEvent)
        {
            var companyPreferences = context.GetCompanyPreferences();

            // The result depends only on this preference and not on the event's date or period.
            // Every event therefore gets the same answer for a given company setting.
            return companyPreferences.ChangeableTransactions;
        }

        #endregion
    }
}
