/*
 * Checks that a date falls between the start of the payroll year before the current one and the
 * end of the current payroll year, with both bounds inclusive and compared by date only. The
 * current year is read from the payroll settings in the validation context, and a failure is
 * reported as an error.
 */
using System;
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class DateInCurrentPayrollYearRule : PropertyRule<DateTime>
    {
        public override Severity Severity => Severity.Error;

        public override ValidationCodes DefaultFailureCode => ValidationCodes.DateNotInThePayrollYear;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
        {
            var payrollSettings = context.GetPayrollSettings<IPayrollSettingsValidationProjection>();

            // Both bounds are derived from the same CurrentYear, so the accepted window spans the
            // previous and the current payroll year.
            var payrollPreviousYearStartDate = DateUtility.PayrollPreviousYearStartDate(payrollSettings.CurrentYear);
            var payrollYearEndDate = DateUtility.PayrollYearEndDate(payrollSettings.CurrentYear);

            // Both sides are reduced to .Date, so any time of day is ignored and a date equal to
            // either boundary passes.
            return dateToCheck.Date.CompareTo(payrollPreviousYearStartDate.Date) >= 0 && dateToCheck.Date.CompareTo(payrollYearEndDate.Date) <= 0;
        }
    }
}
