/*
 * Builds the list of validation operations for a category. Identifier gets five property rules,
 * including length bounds of 1 and 15. Name is limited to 30 and Description to 255. Identifier is
 * also passed to one object rule.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  internal class CategoryValidationOperationContainer : ValidationOperationContainer<ISAPICategory>
  {
    public override IEnumerable<IValidationOperation<ISAPICategory>> ValidationOperations
    {
      get
      {
        // A new list is created on every read of this property, so each caller receives its own
        // instance.
        return new List<IValidationOperation<ISAPICategory>>
        {
          MakePropertyRule(new StringRequiredRule(), _ => _.Identifier),
          MakePropertyRule(new StringMinLengthRule(), _ => _.Identifier, 1), 
          MakePropertyRule(new StringMaxLengthRule(), _ => _.Identifier, 15), 
          MakePropertyRule(new StringNoLeadingSpacesRule(), _ => _.Identifier),
          MakePropertyRule(new StringNoTrailingSpacesRule(), _ => _.Identifier),
          MakePropertyRule(new StringMaxLengthRule(), _ => _.Name, 30), 
          MakePropertyRule(new StringMaxLengthRule(), _ => _.Description, 255), 
          MakeObjectRule(new CategoryIdentifierExistsRule(), _ => _.Identifier), 
        };
      }
    }
  }
}
