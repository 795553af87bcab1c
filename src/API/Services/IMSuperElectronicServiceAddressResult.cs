/*
 * Result type returned by IMSuperService.GetElectronicServiceAddresses, exposing the addresses as
 * a settable enumerable property.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IMSuperElectronicServiceAddressResult
    {
        #region *** Properties ***

        IEnumerable<IElectronicServiceAddress> ElectronicServiceAddressList { get; set; }

        #endregion
    }
}
