/*
 * Translates an optional income stream option into its three-letter STP income type code.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.JalviBex.BusinessLayer.Interfaces.Services.Payroll.SingleTouchPayroll.Mapper;

    public class StpPayrollDetailIncomeTypeMapper : IStpPayrollDetailIncomeTypeMapper
    {
        private static readonly IDictionary<IncomeStreamOptions, string> StpPayrollDetailIncomeTypeMappings = new Dictionary<IncomeStreamOptions, string>
            {
                { IncomeStreamOptions.SalaryOrWages, "SAW" },
                { IncomeStreamOptions.Compensation, "CHP" },
                { IncomeStreamOptions.WorkHomeMove, "WHM" },
                { IncomeStreamOptions.Labour, "LAB" },
                { IncomeStreamOptions.SuperannuationWithheld, "SWP" }
            };

        /// <summary>
        /// Returns null instead of throwing when no option is given or the option is not one of the
        /// five mapped ones, so callers must allow a null code. For example, SalaryOrWages gives
        /// SAW.
        /// </summary>
        public string MapStpPayrollDetailIncomeType(IncomeStreamOptions? incomeType)
        {
            if (!incomeType.HasValue || !StpPayrollDetailIncomeTypeMappings.ContainsKey(incomeType.Value))
            {
                return null;
            }
            return StpPayrollDetailIncomeTypeMappings[incomeType.Value];
        }
    }
}
