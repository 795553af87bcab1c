/*
 * Lists the checks an employee payment template deduction line must pass, as a fixed array of
 * property rules built by the base container's MakePropertyRule helper: the account must exist and
 * be postable, the deduction payroll category must exist, and the amount must sit between two
 * bounds.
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
  /// Provides the validation operations for the Employee Payment Template Deduction object.
  /// </summary>
  internal class EmployeePaymentTemplateDeductionLineValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateDeductionLine>
  {
    /// <summary>
    /// Gets the validation operations to be managed in this instance.
    /// </summary>
    public override System.Collections.Generic.IEnumerable<IValidationOperation<IEmployeePaymentTemplateDeductionLine>> ValidationOperations
    {
      // Builds a new array on every read, so a caller that edits the returned array does not
      // change what later reads return.
      get
      {
        // Each entry pairs a rule with a selector for the property it checks and an argument,
        // which is a validation code for the existence checks or a limit for the amount checks.
        // The account codes are the same ones the hourly wages, superannuation and tax line
        // containers pass. The amount limits are 9999999999999.99 and its negative, which is
        // thirteen integer digits and two decimal places.
        return new IValidationOperation<IEmployeePaymentTemplateDeductionLine>[]
               {
                 MakePropertyRule(new AccountExistsRule(), _ => _.AccountId, ValidationCodes.WagesLineAccountMustExistInCompany),
                 MakePropertyRule(new AccountIsPostableRule(), _ => _.AccountId, ValidationCodes.WagesLineAccountMustBePostable),
                 MakePropertyRule(new PayrollCategoryExistsRule(), _ => _.DeductionPayrollCategoryId, ValidationCodes.DeductionLineDeductionPayrollCategoryMustExist),
                 MakePropertyRule(new AmountMaximumValueRule(), _ => _.Amount, new AmountValue(9999999999999.99m)),
                 MakePropertyRule(new AmountMinimumValueRule(), _ => _.Amount, new AmountValue(-9999999999999.99m))
               };
      }
    }
  }
}
