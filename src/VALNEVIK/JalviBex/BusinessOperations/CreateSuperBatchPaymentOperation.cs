/*
 * Bundles what a super batch payment submission needs: the pay event, the service address, the
 * application version, an access token, the company file id and reference data. Each value is set
 * once in the constructor and exposed read-only.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Submits a super payment to the online super service as a batch payment when the tree runs.
    /// </summary>
    public class CreateSuperBatchPaymentOperation : IBusinessOperation
    {
        public CreateSuperBatchPaymentOperation(IPaySuperannuationEvent paySuperannuationEvent, string apiUrl, Version applicationVersion, string accessToken, Guid? dataFileGuid, IPaySuperBatchReferenceData referenceData)
        {
            PaySuperannuationEvent = paySuperannuationEvent;
            ApiUrl = apiUrl;
            ApplicationVersion = applicationVersion;
            AccessToken = accessToken;
            DataFileGuid = dataFileGuid;
            ReferenceData = referenceData;
        }

        public IPaySuperannuationEvent PaySuperannuationEvent { get; }

        public string ApiUrl { get; }

        public Version ApplicationVersion { get; }

        public string AccessToken { get; }

        /// <summary>
        /// Nullable, so the data file id may be absent, and the constructor accepts null without
        /// any check.
        /// </summary>
        public Guid? DataFileGuid { get; }

        public IPaySuperBatchReferenceData ReferenceData { get; }
    }
}
