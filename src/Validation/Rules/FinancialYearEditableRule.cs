/*
 * Lets a general accounting event be posted only when it is new or marked financially editable.
 * Otherwise it fails with PostEventFailsBecauseOfLockedYear.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class FinancialYearEditableRule : ObjectRule<IGeneralAccountingEvent>
	{
		#region Overrides

		public override ValidationCodes DefaultFailureCode
		{
			get { return ValidationCodes.PostEventFailsBecauseOfLockedYear; }
		}

        #endregion

        #region Methods

        public override Boolean Evaluate(IScopedDictionary context, IGeneralAccountingEvent value)
        {
			// New events pass before the cast is reached. The cast to ISAPIGeneralAccountingEvent,
			// which throws for other implementations, therefore applies only to existing events.
			if (value.IsNew || ((ISAPIGeneralAccountingEvent)value).IsFinanciallyEditable)
				return true;

			return false;
        }

		#endregion
	}
}
