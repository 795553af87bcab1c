/*
 * Holds a request to the mail service for pay-bill-online data: the configuration settings and the
 * data container. The constructor stores both, and the get-only properties keep them fixed
 * afterwards.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Container.Services;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks the mail service how a received bill can be paid online.
    /// </summary>
    public class GetPayBillOnlineDataBusinessOperation : IBusinessOperation
    {
        /// <summary>
        /// Neither argument is checked, so a null reaches whatever reads the property.
        /// </summary>
        public GetPayBillOnlineDataBusinessOperation(IHuxleyConfigurationSettings configuration, IPayBillOnlineDataContainer payBillOnlineDataContainer)
        {
            Configuration = configuration;
            PayBillOnlineDataContainer = payBillOnlineDataContainer;
        }

        public IHuxleyConfigurationSettings Configuration { get; }

        public IPayBillOnlineDataContainer PayBillOnlineDataContainer { get; }
    }
}
