using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

	#endregion

    /// <summary>
    /// This rule should only ever run for save operations otherwise it will break down to a request based operation.
    /// See the initialization operation for more details.
    ///
    /// Note: This key is used to determine if this rule has been run against a particular instance. The reason we need it
    /// is as there may be validation that happens via the Publish method.
    /// </summary>
    public class DuplicateChequeNumberRule<TEntity> : DatabaseRule<TEntity>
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
                return ValidationCodes.DuplicateChequeNumber;
            }
        }

        public override Severity Severity
        {
            get
            {
                return Severity.Warning;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only transfer events get an initialization operation; for any other entity the sequence
        /// is empty and no key is set.
        /// </summary>
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TEntity instance)
        {
            var saleEvent = instance as ISAPIBaseTransferEvent;

            if (saleEvent == null)
            {
                yield break;
            }

            // The key is built from EventId, Id and AccountId, so the lookup made in Evaluate only
            // matches this same event.
            yield return new IsDuplicateEventIdInitializationOperation<TEntity>(instance, () => SetKey(saleEvent.EventId, saleEvent.Id, saleEvent.AccountId));
        }

        /// <summary>
        /// Returns a warning only, never an error, so a duplicate cheque number does not block the
        /// save.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, TEntity entity)
        {
            var saleEvent = entity as ISAPIBaseTransferEvent;

            //This rule only applies to sale events, to filter out any other entity
            //types is to have sale, purchase, and every future entity type know about the
            //rule. This is seem as a worst option than to simply handle the entity here.
            if (saleEvent == null)
            {
                return true;
            }

            // The event id is only set at the time of save. As it is public when we add a new event
            // it will come through as null. This rule only applies if there is an event id.
            if (saleEvent.AccountId == null)
            {
                return true;
            }

            if (String.IsNullOrEmpty(saleEvent.EventId))
            {
                return true;
            }

            // The company preference WarnDuplicateCheque turns the whole check off.
            var companyPreferences = context.GetCompanyPreferences<ICompanyPreferencesValidationProjection>();

            if (!companyPreferences.WarnDuplicateCheque)
            {
                return true;
            }

            // Look up if the rule has been run against this instance in the context. If it is in there it has passed and we can return
            // true for this rule evaluation. The reason we would do this check is that we may have set the EventId through it's public
            // setter. In this case that would mean that this rule would come back as broken when we actually want it to be flagged as success.
            bool hasBeenRun = context.GetScopedValue<String, bool>(Key, true);

            return !hasBeenRun;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
