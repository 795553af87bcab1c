using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// A profit-and-loss opening balance may change only if the conversion date falls after the
    /// start of the financial year and at most one year before the current fiscal year.
    /// </summary>
    public class AccountOpeningBalanceRule : ObjectRule<IAccount>
	{
		#region Overrides

		public override ValidationCodes DefaultFailureCode
		{
			get { return ValidationCodes.AccountOpeningBalanceChangeExceedsNumberOfPossibleAdjustmentPeriods; }
		}

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
			//do the opening balance for P&L accounts
			var newAccount = (ISAPIAccount)value;

			//only for the P&L accounts
			if (value.IsProfitAndLossAccount == false)
				return true;
            
			//if opening balance has not been changed then let it pass
			if (value.OpeningBalance.Value == newAccount.TrackedOpeningBalance.Value)
				return true;

			//get the accounting property projection from the Dictionary
			var accountingProperties = context.GetAccountingProperties<IAccountingPropertiesProjection>();

			// A conversion date on or before the start of the financial year fails outright.
			if (accountingProperties.ConvertDate <= accountingProperties.StartOfFinancialYear)
				return false; //further validation not required, rule failed.

			// Example: current fiscal year 2020 with conversion in financial year 2019 passes;
			// 2018 gives a difference of 2 and fails.
			DateUtility.GetFinancialYearAndPeriod(accountingProperties.ConvertDate, false, accountingProperties.LastFiscalMonth, accountingProperties.CurrentFiscalYear, out Int32 financialYear, out Int32 period);

			//verify that either the adjusted period or the year are the current or the previous year
			if (accountingProperties.CurrentFiscalYear - financialYear > 1)
				return false;

            // The period from the helper is not used; only the year is checked.
            return true;
		}

        #endregion
    }

}
