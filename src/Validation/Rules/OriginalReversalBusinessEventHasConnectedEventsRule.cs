/*
 * Database rule for business events that carry a reversal event id. Initialization queues an
 * operation built from the event, with a callback that sets the rule's key from the reversal id.
 * Evaluate then reads a boolean stored under that key, so initialization has to run first.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class OriginalReversalBusinessEventHasConnectedEventsRule<TEntity> : DatabaseRule<TEntity> where TEntity : class, IBusinessEventBase
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TEntity entity)
        {
            var baseTransferEvent = entity as IBusinessEventBase;
            if (baseTransferEvent == null)
            {
                yield break;
            }
            // A missing reversal id gives a key of 0. Evaluate passes such events before reading
            // any key.
            yield return new DoesOriginalBusinessEventHaveConnectedEventsInitializationOperation(baseTransferEvent, () => SetKey(baseTransferEvent.ReversalBusinessEventId.GetValueOrDefault()));
        }

        public override Huxley.API.ValidationCodes DefaultFailureCode => Huxley.API.ValidationCodes.BusinessEvent_OriginalReversalBusinessEventHasConnectedEventsError;

        public override bool Evaluate([NotNull] IScopedDictionary context, TEntity value)
        {
            var baseTransferEvent = value as IBusinessEventBase;
            //don't fail for empty values
            if (baseTransferEvent == null || !baseTransferEvent.ReversalBusinessEventId.HasValue)
            {
                return true;
            }

            // Whatever boolean the initialization step stored decides the result. A missing entry
            // defaults to false and fails the rule.
            return context.GetScopedValue(Key, defaultVal: false);
        }
    }
}
