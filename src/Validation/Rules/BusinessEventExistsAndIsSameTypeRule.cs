/*
 * Checks that a business event's connected business event exists and has the expected type. An
 * initialization operation receives the entity and a callback that sets the rule's Key from the
 * connected id and the event's BusinessEventType. Evaluate then reads the boolean stored under
 * that Key in the scoped context.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API.Services.Queries;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API.Utilities.DTO;
using VALNEVIK.Huxley.API.Utilities.DTO.Request;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class BusinessEventExistsAndIsSameTypeRule<TEntity> : DatabaseRule<TEntity>
        where TEntity : class, IBusinessEventBase
    {
        #region Overrides

        /// <summary>
        /// Runs as an iterator, so the null check and the creation of the operation happen only
        /// when the result is enumerated. A null entity yields no operations.
        /// </summary>
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TEntity entity)
        {
            var baseTransferEvent = entity;

            if (baseTransferEvent == null)
                yield break;

            yield return new DoesBusinessEventExistAndIsCorrectTypeInitializationOperation(
                 baseTransferEvent,
                 () => SetKey(baseTransferEvent.ConnectedBusinessEventId.GetValueOrDefault(0), baseTransferEvent.BusinessEventType)
                );
        }

        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.TransferMoneyConnectedTransferNotFound; }
        }

        public override bool Evaluate(IScopedDictionary context, TEntity value)
        {
            var transferEvent = value;
            
            //No connected transfer.
            if (transferEvent == null || transferEvent.ConnectedBusinessEventId == null)
                return true;

            // Only events with a connected id reach this point. A false value under Key fails the
            // rule with TransferMoneyConnectedTransferNotFound.
            return context.GetScopedValue(Key, true, false);
        }

        #endregion
    }
}
