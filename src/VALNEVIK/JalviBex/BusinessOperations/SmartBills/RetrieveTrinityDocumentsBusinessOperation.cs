using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Trinity.SDK;

namespace VALNEVIK.JalviBex.BusinessOperations.SmartBills
{
    /// <summary>
    /// Fetches a company file's cloud documents from the document service when the tree runs.
    /// </summary>
    public class RetrieveTrinityDocumentsBusinessOperation : IBusinessOperation
    {
        public RetrieveTrinityDocumentsBusinessOperation(ITrinityConfiguration trinityConfiguration, Guid dataFileGuid, DateTime? lastRequest, ICompanySettingsProjection companySettings)
        {
            TrinityConfiguration = trinityConfiguration;
            DataFileGuid = dataFileGuid;
            LastRequest = lastRequest;
            CompanySettings = companySettings;
        }

        public ITrinityConfiguration TrinityConfiguration { get; }

        public Guid DataFileGuid { get; }

        /// <summary>Only documents after this time; null for all.</summary>
        public DateTime? LastRequest { get; }

        public ICompanySettingsProjection CompanySettings { get; }
    }
}
