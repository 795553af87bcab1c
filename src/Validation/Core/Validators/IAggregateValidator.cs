/*
 * Validators for aggregates: a non-generic marker plus a generic form adding aggregate-level
 * validation.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators
{
    /// <summary>
    /// Has no members, so a validator can be tested as an aggregate validator without knowing
    /// TAggregate.
    /// </summary>
    public interface IAggregateValidator
    {
    }

    public interface IAggregateValidator<TAggregate> : IValidator<TAggregate>, IAggregateValidator
    {
        IEnumerable<IValidationResult> ValidateAggregate(IScopedDictionary scopedDictionary, TAggregate entity);
    }
}
