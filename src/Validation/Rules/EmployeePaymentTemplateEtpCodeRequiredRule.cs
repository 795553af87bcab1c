/*
 * Requires an ETP reason on an employee payment template, as a hard error, when the company is STP
 * registered and the payroll year is after 2012. The reason is needed only if some line has a
 * non-zero amount in an ETP payroll category. ETP categories are found by matching each payroll
 * category's STP category against a fixed list.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class EmployeePaymentTemplateEtpCodeRequiredRule : ObjectRule<IEmployeePaymentTemplate>
	{
		public override Severity Severity => Severity.ErrorHard;

		public override ValidationCodes DefaultFailureCode => ValidationCodes.EmployeeTemplateETPCodeRequired;

		/// <summary>
		/// STP categories that mark a payroll category as ETP.
		/// </summary>
		private readonly List<STPCategory> _etpCategoryList = new List<STPCategory>
		{
			STPCategory.ETP_INTERNATIONAL,
			STPCategory.ETP_INTERNATIONAL_UNMATCHED,
			STPCategory.ETP_OTHER
		};

		public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentTemplate)
		{
			if (!context.GetIsStpRegistered())
			{
				return true;
			}

			var isStpPhase2 = context.GetIsStpPhase2();
			// Under STP phase 2 the Stp2Category is matched, otherwise the StpCategory; the keys
			// of the matching categories become the ETP category ids.
			var etpCategoryIds = context
				.GetPayrollCategories()
				.Where(category => _etpCategoryList.Contains(isStpPhase2 ? category.Value.Stp2Category : category.Value.StpCategory))
				.Select(s => s.Key).ToList();

			//No ETP in lines OR EtpReason present OR payroll year not after 2012
			if (etpCategoryIds.Count() <= 0 || employeePaymentTemplate.EtpReason.HasValue || context.GetPayrollSettings().CurrentYear <= 2012)
				return true;

			//Contains ETP in lines with value
			return employeePaymentTemplate.Lines
				.Where(line =>
				{
					// Each line type holds its category id in a different property, and lines of
					// any other type never match. The rule passes only when no line has a non-zero
					// ETP amount.
					if (line is IEmployeePaymentTemplateDeductionLine deductionLine)
						return etpCategoryIds.Contains(deductionLine.DeductionPayrollCategoryId) && deductionLine.Amount.Value != 0;
					if (line is IEmployeePaymentTemplateLine generalPayLine)
						return etpCategoryIds.Contains(generalPayLine.PayrollCategoryId) && generalPayLine.Amount.Value != 0;
					return line is IEmployeePaymentTemplateHourlyWagesLine hourlyWagesLine && etpCategoryIds.Contains(hourlyWagesLine.HourlyWagesPayrollCategoryId) &&
						   hourlyWagesLine.Amount.Value != 0;
				}).Count() <= 0;
		}
	}
}
