/*
 * Lists the validation operations for a company default form: a minimum of 0 on FormType, required
 * and length rules bounded by 1 and 255 on FormName, and an object rule given FormType.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  internal class CompanyDefaultFormValidationOperationContainer : ValidationOperationContainer<ICompanyDefaultForm>
  {
    public override IEnumerable<IValidationOperation<ICompanyDefaultForm>> ValidationOperations
    {
      get
      {
        return new List<IValidationOperation<ICompanyDefaultForm>>
        {
          MakePropertyRule(new IntegerMinimumValueRule(), _ => _.FormType, 0),
          MakePropertyRule(new StringRequiredRule(), _ => _.FormName),
          MakePropertyRule(new StringMinLengthRule(), _ => _.FormName, 1),
          MakePropertyRule(new StringMaxLengthRule(), _ => _.FormName, 255),
          MakeObjectRule(new CompanyDefaultFormFormTypeExistsRule(), _ => _.FormType),
        };
      }
    }
  }
}
