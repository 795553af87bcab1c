/*
 * Maps both ways for MSuper fund registration: a superannuation fund becomes the register request,
 * and the response becomes a registration result.
 */
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface IMSuperFundMapper
    {
        MSuperRegisterSuperFundRequest Map(ISuperannuationFund superFund);
        IMSuperFundRegistrationResult Map(MSuperRegisterSuperFundResponse model);
    }
}
