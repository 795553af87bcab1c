/*
 * Lists the checks an employee payment template tax line must pass: the amount bounds, the account
 * existing and being postable, and the tax payroll category existing, each as a property rule
 * built by the base container's helper.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation.Operations;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.BusinessLayer.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  /// <summary>
  /// Provides the validation operations for the Employee Payment Template Tax object.
  /// </summary>
  internal class EmployeePaymentTemplateTaxLineValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateTaxLine>
  {
    /// <summary>
    /// Gets the validation operations to be managed in this instance.
    /// </summary>
    public override System.Collections.Generic.IEnumerable<IValidationOperation<IEmployeePaymentTemplateTaxLine>> ValidationOperations
    {
      // Each read allocates a new array.
      get
      {
        // The amount bounds come first here. The two limits are 9999999999999.99 and
        // -9999999999999.99, so an amount such as 10000000000000.00 lies above the upper one. The
        // account rules reuse the same validation codes as the other line containers.
        return new IValidationOperation<IEmployeePaymentTemplateTaxLine>[]
               {
                 MakePropertyRule(new AmountMaximumValueRule(), _ => _.Amount, new AmountValue(9999999999999.99m)),
                 MakePropertyRule(new AmountMinimumValueRule(), _ => _.Amount, new AmountValue(-9999999999999.99m)),
                 MakePropertyRule(new AccountExistsRule(), _ => _.AccountId, ValidationCodes.WagesLineAccountMustExistInCompany),
                 MakePropertyRule(new AccountIsPostableRule(), _ => _.AccountId, ValidationCodes.WagesLineAccountMustBePostable),
                 MakePropertyRule(new PayrollCategoryExistsRule(), _ => _.TaxPayrollCategoryId, ValidationCodes.TaxLineTaxPayrollCategoryMustExist)
               };
      }
    }
  }
}
