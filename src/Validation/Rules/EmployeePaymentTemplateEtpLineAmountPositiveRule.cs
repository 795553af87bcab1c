/*
 * Rejects, as a hard error, an employee payment template with a negative amount on any line in an
 * ETP payroll category. Unlike the ETP code rule, it applies whether or not the company is STP
 * registered and for any payroll year.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class EmployeePaymentTemplateEtpLineAmountPositiveRule : ObjectRule<IEmployeePaymentTemplate>
	{
		public override Severity Severity => Severity.ErrorHard;

		public override ValidationCodes DefaultFailureCode => ValidationCodes.EmployeeTemplateETPAmountPositive;

		private readonly List<STPCategory> _etpCategoryList = new List<STPCategory>
		{
			STPCategory.ETP_INTERNATIONAL,
			STPCategory.ETP_INTERNATIONAL_UNMATCHED,
			STPCategory.ETP_OTHER
		};

		public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentTemplate)
		{
			var isStpPhase2 = context.GetIsStpPhase2();
			// ETP category ids come from matching Stp2Category under STP phase 2, or StpCategory
			// otherwise, against the fixed list; if none are found, the rule passes.
			var etpCategoryIds = context
				.GetPayrollCategories()
				.Where(category => _etpCategoryList.Contains(isStpPhase2 ? category.Value.Stp2Category : category.Value.StpCategory))
				.Select(s => s.Key).ToList();

			//No ETP in lines
			if (etpCategoryIds.Count() <= 0)
				return true;

			//Contains ETP in lines with negative value
			return employeePaymentTemplate.Lines
				.Where(line =>
				{
					// Each line type names its category id differently. Only negative amounts
					// fail, so zero passes, and lines of other types are ignored.
					if (line is IEmployeePaymentTemplateDeductionLine deductionLine)
						return etpCategoryIds.Contains(deductionLine.DeductionPayrollCategoryId) && deductionLine.Amount.Value < 0;
					if (line is IEmployeePaymentTemplateLine generalPayLine)
						return etpCategoryIds.Contains(generalPayLine.PayrollCategoryId) && generalPayLine.Amount.Value < 0;
					return line is IEmployeePaymentTemplateHourlyWagesLine hourlyWagesLine && etpCategoryIds.Contains(hourlyWagesLine.HourlyWagesPayrollCategoryId) &&
						   hourlyWagesLine.Amount.Value < 0;
				}).Count() <= 0;
		}
	}
}
