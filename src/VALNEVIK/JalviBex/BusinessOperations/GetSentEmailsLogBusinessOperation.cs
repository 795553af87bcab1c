/*
 * Bundles a sent-e-mail log request for the mail service: the configuration, the company file's
 * Guid and the log container. All three are set once by the constructor and are read-only
 * afterwards.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Container.Services;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks the mail service for a company file's sent e-mails in a period.
    /// </summary>
    public class GetSentEmailsLogBusinessOperation : IBusinessOperation
    {
        public GetSentEmailsLogBusinessOperation(IHuxleyConfigurationSettings configuration, Guid companyFileGuid, ISentEmailLogContainer sentEmailLogContainer)
        {
            Configuration = configuration;
            CompanyFileGuid = companyFileGuid;
            SentEmailLogContainer = sentEmailLogContainer;
        }

        public IHuxleyConfigurationSettings Configuration { get; }

        /// <summary>
        /// This is a non-nullable Guid, unlike the Guid? ids of the sibling operations, so the
        /// caller must supply a value.
        /// </summary>
        public Guid CompanyFileGuid { get; }

        public ISentEmailLogContainer SentEmailLogContainer { get; }
    }
}
