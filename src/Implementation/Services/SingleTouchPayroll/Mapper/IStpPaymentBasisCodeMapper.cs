/*
 * Turns an employment type and status pair into a payment basis code string.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    public interface IStpPaymentBasisCodeMapper
    {
        string MapEmploymentStatusAndTypeToPaymentBasisCode(EmploymentType employmentType, EmploymentStatus employmentStatus);
    }
}
