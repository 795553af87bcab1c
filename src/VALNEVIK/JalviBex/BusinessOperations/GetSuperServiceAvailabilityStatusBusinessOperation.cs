using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks the super clearing service, when the tree runs, what it offers to this version of the program.
    /// </summary>
    public class GetSuperServiceAvailabilityStatusBusinessOperation : IBusinessOperation
    {
        public GetSuperServiceAvailabilityStatusBusinessOperation(string liveSuperApiUrl, Guid? dataFileId, Version appVersion,
            ICompanySettingsProjection companySettings)
        {
            LiveSuperApiUrl = liveSuperApiUrl;
            DataFileId = dataFileId;
            AppVersion = appVersion;
            CompanySettings = companySettings;
        }

        public string LiveSuperApiUrl { get; }

        public Guid? DataFileId { get; }

        public Version AppVersion { get; }

        public ICompanySettingsProjection CompanySettings { get; }
    }
}
