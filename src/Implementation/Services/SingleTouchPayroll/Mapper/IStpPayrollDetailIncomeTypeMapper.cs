/*
 * Turns a nullable income stream option into an STP income type string.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    public interface IStpPayrollDetailIncomeTypeMapper
    {
        string MapStpPayrollDetailIncomeType(IncomeStreamOptions? incomeType);
    }
}
