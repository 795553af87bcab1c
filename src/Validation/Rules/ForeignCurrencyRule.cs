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
    /// The failure code comes from _DefaultFailureCode, which is never assigned here, so it stays
    /// at the enum's default value.
    /// </summary>
    public class ForeignCurrencyRule<TEntity> : ObjectRule<TEntity>
        where TEntity : IBusinessEventBase
    {
        private ValidationCodes _DefaultFailureCode;

        public override ValidationCodes DefaultFailureCode
        {
            get { return _DefaultFailureCode; }
        }
    }
}
