/*
 * Core validator contract: the non-generic part lists business rules for a type, and the generic
 * part validates an entity, whole or one property, against a scoped dictionary.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators
{
    public interface IValidator
    {
        IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type rulesForType);
    }

    /// <summary>
    /// Inherits GetValidationRules, so every typed validator also lists its rules.
    /// </summary>
    public interface IValidator<TEntity>: IValidator
    {
        IEnumerable<IValidationResult> Validate(IScopedDictionary scopedDictionary, TEntity entity);
        IEnumerable<IValidationResult> Validate(IScopedDictionary scopedDictionary, TEntity entity, string propertyName);
    }
}
