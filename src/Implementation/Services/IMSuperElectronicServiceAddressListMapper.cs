/*
 * Maps an MSuper electronic service address list response into an
 * IMSuperElectronicServiceAddressResult.
 */
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface IMSuperElectronicServiceAddressListMapper
    {
        IMSuperElectronicServiceAddressResult Map(MSuperElectronicServiceAddressListResponse model);
    }
}
