/*
 * Maps an electronic service address list response to a result in which each address keeps only
 * its alias.
 */
using System.Linq;
using VALNEVIK.JalviBex.API.Entities.Payroll;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.BusinessLayer.Payroll;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperElectronicServiceAddressListMapper : IMSuperElectronicServiceAddressListMapper
    {
        public IMSuperElectronicServiceAddressResult Map(MSuperElectronicServiceAddressListResponse model)
        {
            var esaList = model.MSuperElectronicServiceAddressList.Select(esa =>
                new ElectronicServiceAddress
                {
                    Alias = esa.Alias
                }).
                Cast<IElectronicServiceAddress>().ToList();

            return new MSuperElectronicServiceAddressResult
            {
                ElectronicServiceAddressList = esaList
            };
        }
    }
}
