/*
 * Combines application status, product status and T2p application status responses into one
 * IOnlinePaymentSettingsResult.
 */
using VALNEVIK.Huxley.API.ApplicationServices.OnlinePayments;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    public interface IOnlinePaymentSettingsMapper
    {
        IOnlinePaymentSettingsResult Map(ApplicationStatusResponse applicationStatusResponse, ProductStatusResponse productStatusResponse, T2pApplicationStatusResponse t2pApplicationStatusResponse);
    }
}
