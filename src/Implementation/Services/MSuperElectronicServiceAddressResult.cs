/*
 * Result holder exposing the mapped electronic service addresses.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperElectronicServiceAddressResult : IMSuperElectronicServiceAddressResult
    {
        public IEnumerable<IElectronicServiceAddress> ElectronicServiceAddressList { get; set; }
    }
}
