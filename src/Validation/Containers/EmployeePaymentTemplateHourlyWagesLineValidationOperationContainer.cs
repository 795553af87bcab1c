/*
 * Lists the checks an employee payment template hourly wages line must pass. Property rules cover
 * the account, the hourly wages payroll category, the amount bounds, the length of the notes and
 * the decimal places of the hours. Object rules cover how the start and end dates relate, and they
 * are given the whole line. All of the rules are built through the base container's
 * MakePropertyRule and MakeObjectRule helpers.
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
  /// Provides the validation operations for the Employee Payment Template Hourly Wages Line object.
  /// </summary>
  public class EmployeePaymentTemplateHourlyWagesLineValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateHourlyWagesLine>
  {
    /// <summary>
    /// Gets the validation operations to be managed in this instance.
    /// </summary>
    public override System.Collections.Generic.IEnumerable<IValidationOperation<IEmployeePaymentTemplateHourlyWagesLine>> ValidationOperations
    {
      // Returns a newly built array on each read, and nothing is cached between calls.
      get
      {
        // Notes is given a maximum length of 255 and Hours a precision of 3, the numbers being the
        // arguments passed to StringMaxLengthRule and DecimalPrecisionRule. The two date rules are
        // generic over the line type and are each registered twice, once with the StartDate
        // selector and once with EndDate, making four object rules in all. Removing one of a pair
        // leaves that date property without that check.
        return new IValidationOperation<IEmployeePaymentTemplateHourlyWagesLine>[]
               {
                 MakePropertyRule(new AccountExistsRule(), _ => _.AccountId, ValidationCodes.WagesLineAccountMustExistInCompany),
                 MakePropertyRule(new AccountIsPostableRule(), _ => _.AccountId, ValidationCodes.WagesLineAccountMustBePostable),
                 MakePropertyRule(new PayrollCategoryExistsRule(), _ => _.HourlyWagesPayrollCategoryId, ValidationCodes.WagesLineHourlyWagesPayrollCategoryMustExist),
                 MakePropertyRule(new AmountMaximumValueRule(), _ => _.Amount, new AmountValue(9999999999999.99m)),
                 MakePropertyRule(new AmountMinimumValueRule(), _ => _.Amount, new AmountValue(-9999999999999.99m)),
                 MakePropertyRule(new StringMaxLengthRule(), _ => _.Notes, 255),
                 MakePropertyRule(new DecimalPrecisionRule(), _ => _.Hours, 3),
                 MakeObjectRule(new EndDateWithoutStartDateRule<IEmployeePaymentTemplateHourlyWagesLine>(), _ => _.StartDate),
                 MakeObjectRule(new EndDateBeforeStartDateRule<IEmployeePaymentTemplateHourlyWagesLine>(), _ => _.StartDate),
                 MakeObjectRule(new EndDateWithoutStartDateRule<IEmployeePaymentTemplateHourlyWagesLine>(), _ => _.EndDate),
                 MakeObjectRule(new EndDateBeforeStartDateRule<IEmployeePaymentTemplateHourlyWagesLine>(), _ => _.EndDate)
               };
      }
    }
  }
}
