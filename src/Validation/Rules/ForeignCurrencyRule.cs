/*
 * Flags an event that carries a foreign currency id while the company preferences have
 * multi-currency turned off. Evaluate passes when the value does not implement
 * IForeignCurrencyDetails, has no currency id, or multi-currency is on. Otherwise it stores the
 * warning code in a field that DefaultFailureCode returns, so read that property after Evaluate
 * has returned false.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.PeriodClosingValidation;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Attributes;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using BusinessEventEntity = VALNEVIK.Huxley.API.Entities.BusinessEventEntity;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// An event in a foreign currency needs multi-currency turned on in the company preferences.
    /// The failure code is set when the rule fails.
    /// </summary>
    public class ForeignCurrencyRule<TEntity> : ObjectRule<TEntity>
        where TEntity : IBusinessEventBase
    {
        /// <summary>
        /// Holds the enum's default value until a failing Evaluate assigns it. A later passing call
        /// does not reset it.
        /// </summary>
        private ValidationCodes _DefaultFailureCode;

        public override ValidationCodes DefaultFailureCode
        {
            get { return _DefaultFailureCode; }
        }

        public override bool Evaluate(IScopedDictionary context, TEntity value)
        {
            // The type test and the HasValue check run first, so the company preferences are read
            // only for events with a currency id. For example, ForeignCurrencyId 5 with
            // UseMultiCurrency false falls through to the failure.
            if (!(value is IForeignCurrencyDetails details) || !details.ForeignCurrencyId.HasValue || context.GetCompanyPreferences().UseMultiCurrency)
                return true;

            _DefaultFailureCode = ValidationCodes.InvalidCurrencySettingWarning;
            return false;
        }
    }
}
