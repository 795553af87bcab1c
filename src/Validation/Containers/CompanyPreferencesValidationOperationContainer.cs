/*
 * Supplies no validation operations for company preferences, because the getter returns an empty
 * list, so this container contributes no rules.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  public class CompanyPreferencesValidationOperationContainer : ValidationOperationContainer<IIntCompanyPreferences>
  {
    public override IEnumerable<IValidationOperation<IIntCompanyPreferences>> ValidationOperations
    {
      get
      {
        return new List<IValidationOperation<IIntCompanyPreferences>>
        {
        };
      }
    }
  }
}
