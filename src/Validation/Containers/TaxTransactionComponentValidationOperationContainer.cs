using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  /// <summary>
  /// Provides the validation operations for the tax transaction component.
  /// </summary>
  internal class TaxTransactionComponentValidationOperationContainer : IValidationOperationContainer<ITaxTransactionComponent>
  {
    /// <summary>
    /// Gets the validation operations.
    /// </summary>
    /// <returns>The validation operations.</returns>
    public IEnumerable<IValidationOperation<ITaxTransactionComponent>> ValidationOperations
    {
      // An iterator with only yield break gives an empty sequence, never null, so callers can
      // enumerate it without a null check.
      get
      {
        // Tax transaction components have no validation rules, so every component passes.
        yield break;
      }
    }
  }
}
