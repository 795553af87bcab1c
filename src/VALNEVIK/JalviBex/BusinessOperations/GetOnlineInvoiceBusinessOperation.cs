/*
 * Bundles what a request for a sent invoice's online link needs: the configuration settings, the
 * company file's id and the container that describes the invoice. Each value is set once in the
 * constructor and is read-only afterwards.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Container.Services;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks the mail service for a sent invoice's online link.
    /// </summary>
    public class GetOnlineInvoiceBusinessOperation : IBusinessOperation
    {
        public GetOnlineInvoiceBusinessOperation(IHuxleyConfigurationSettings configuration, Guid companyFileGuid, IOnlineInvoiceContainer onlineInvoiceContainer)
        {
            Configuration = configuration;
            CompanyFileGuid = companyFileGuid;
            OnlineInvoiceContainer = onlineInvoiceContainer;
        }

        public IHuxleyConfigurationSettings Configuration { get; }

        /// <summary>
        /// A plain Guid rather than Guid?, so a value is always present here.
        /// </summary>
        public Guid CompanyFileGuid { get; }

        public IOnlineInvoiceContainer OnlineInvoiceContainer { get; }
    }
}
