/*
 * Warning-level rule that passes only when the context holds no open pool of the given inventory
 * pool type. The validated object itself is never inspected.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class OpenInventoryPoolRule<TObject> : ObjectRule<TObject, InventoryPoolType>
    {
        public override Huxley.API.Core.Validation.Severity Severity => Huxley.API.Core.Validation.Severity.Warning;

        public override bool Evaluate([NotNull] IScopedDictionary context, TObject value, InventoryPoolType inventoryPoolType)
        {
            // Null entries are skipped and an empty result passes. Any single pool whose IsClosed
            // is false raises the warning.
            return !context
                .GetInventoryPoolsByType(inventoryPoolType)
                .Any(a => a != null && !a.IsClosed);
        }

        public override Huxley.API.ValidationCodes DefaultFailureCode => Huxley.API.ValidationCodes.InventoryPool_OpenInventoryPoolTypeWarning;
    }
}
