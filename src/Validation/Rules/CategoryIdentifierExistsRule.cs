/*
 * Rejects a category whose identifier already exists. An initialization operation runs the lookup
 * first and sets the key from the identifier, and Evaluate then reads the stored flag.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CategoryIdentifierExistsRule : DatabaseRule<ISAPICategory>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.CategoryIdentifierAlreadyExists; }
        }

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(ISAPICategory instance)
        {
            // The key is set to the category's identifier through a callback, so Evaluate reads
            // the scoped value under that identifier.
            yield return new Initialization.DoesCategoryIdentifierExistInitializationOperation(
                instance, () => SetKey(instance.Identifier));
        }

        public override bool Evaluate(IScopedDictionary context, ISAPICategory category)
        {
            if (category == null)
                return true;

            // Null categories and blank identifiers pass before any stored result is read.
            if (String.IsNullOrWhiteSpace(category.Identifier))
                return true;

            // True means the identifier was found, so the rule fails.
            var exists = context.GetScopedValue<string, bool>(Key);
            return !exists;
        }
    }
}
