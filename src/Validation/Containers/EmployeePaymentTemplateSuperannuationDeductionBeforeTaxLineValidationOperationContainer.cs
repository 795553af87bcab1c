/*
 * Lists the checks an employee payment template superannuation deduction before tax line must
 * pass: the account must exist and be postable, the amount must fall within two bounds, and the
 * line's own payroll category must exist. Every check is a property rule that the base container's
 * helper builds from a rule, a property selector and an argument.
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
  /// Provides the validation operations for the Employee Payment Template Superannuation Deduction Before Tax object.
  /// </summary>
  internal class EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLineValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>
  {
    /// <summary>
    /// Gets the validation operations to be managed in this instance.
    /// </summary>
    public override System.Collections.Generic.IEnumerable<IValidationOperation<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>> ValidationOperations
    {
      // Builds a fresh array on each access, so changes a caller makes to the returned array never
      // reach later reads.
      get
      {
        // The account rules carry the same validation codes as the other line containers, while
        // the category rule has a code of its own. Here the category check comes after the amount
        // bounds, as it does in the tax line container, and the array order is the order in which
        // callers enumerate the rules.
        return new IValidationOperation<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>[]
               {
                 MakePropertyRule(new AccountExistsRule(), _ => _.AccountId, ValidationCodes.WagesLineAccountMustExistInCompany),
                 MakePropertyRule(new AccountIsPostableRule(), _ => _.AccountId, ValidationCodes.WagesLineAccountMustBePostable),
                 MakePropertyRule(new AmountMaximumValueRule(), _ => _.Amount, new AmountValue(9999999999999.99m)),
                 MakePropertyRule(new AmountMinimumValueRule(), _ => _.Amount, new AmountValue(-9999999999999.99m)),
                 MakePropertyRule(new PayrollCategoryExistsRule(), _ => _.SuperannuationDeductionBeforeTaxPayrollCategoryId, ValidationCodes.SuperannuationDeductionBeforeTaxLineSuperannuationDeductionBeforeTaxPayrollCategoryMustExist)
               };
      }
    }
  }
}
