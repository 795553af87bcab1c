/*
 * Database rule for business events that carry a connected event id. Initialization queues an
 * operation built from the event, with a callback that sets the rule's key from the connected id.
 * Evaluate later reads a boolean stored under that key from the context, so initialization must
 * run before Evaluate.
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
    public class OriginalConnectedBusinessEventHasReversalsRule<TEntity> : DatabaseRule<TEntity> where TEntity : class, IBusinessEventBase
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TEntity entity)
        {
            var baseTransferEvent = entity as IBusinessEventBase;
            if (baseTransferEvent == null)
            {
                yield break;
            }
            // A missing connected id gives a key of 0. Evaluate never reads that key because such
            // events pass before the lookup.
            yield return new DoesOriginalBusinessEventHaveReversalsInitializationOperation(baseTransferEvent, () => SetKey(baseTransferEvent.ConnectedBusinessEventId.GetValueOrDefault()));
        }

        public override Huxley.API.ValidationCodes DefaultFailureCode => Huxley.API.ValidationCodes.BusinessEvent_OriginalConnectedBusinessEventHasReversalsError;

        public override bool Evaluate([NotNull] IScopedDictionary context, TEntity value)
        {
            var baseTransferEvent = value as IBusinessEventBase;
            //don't fail for empty values
            if (baseTransferEvent == null || !baseTransferEvent.ConnectedBusinessEventId.HasValue)
            {
                return true;
            }

            // The result is the boolean the initialization step left under Key. If nothing was
            // stored, the rule fails, because the default is false.
            return context.GetScopedValue(Key, defaultVal: false);
        }
    }
}
