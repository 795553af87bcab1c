/*
 * Maps in both directions: a superannuation fund becomes a self-managed fund registration request,
 * and a registration response becomes a result carrying the fund identifier.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.Dynamic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperFundMapper : IMSuperFundMapper
    {
        public MSuperRegisterSuperFundRequest Map(ISuperannuationFund superFund)
        {
            return new MSuperRegisterSuperFundRequest
            {
                SelfManagedSuperFund = new MSuperSelfManagedSuperFund
                {
                    Abn = superFund.SuperProductAbn.Replace(" ", string.Empty),
                    ElectronicServiceAddress = superFund.ElectronicServiceAddress, 
                    BankNumber =  superFund.BankNumber,
                    AccountNumber = superFund.AccountNumber
                }
            };
        }
        public IMSuperFundRegistrationResult Map(MSuperRegisterSuperFundResponse model)
        {
            // The result object comes from the dynamic type factory, and only its fund identifier
            // is set.
            var request = JalviBexDynamicType<IMSuperFundRegistrationResult>.NewInstance();
            request.SuperFundIdentifier = model.SuperFundIdentifier;
            return request;
        }
    }
}
