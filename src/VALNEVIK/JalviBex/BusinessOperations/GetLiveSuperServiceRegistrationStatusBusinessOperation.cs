using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks the super clearing service, when the tree runs, how far the company file's sign-up has come.
    /// </summary>
    public class GetLiveSuperServiceRegistrationStatusBusinessOperation : IBusinessOperation
    {
        public GetLiveSuperServiceRegistrationStatusBusinessOperation(string liveSuperApiUrl, Version appVersion, Guid? dataFileId,
            ICompanySettingsProjection companySettings)
        {
            LiveSuperApiUrl = liveSuperApiUrl;
            AppVersion = appVersion;
            DataFileId = dataFileId;
            CompanySettings = companySettings;
        }

        public string LiveSuperApiUrl { get; }

        public Version AppVersion { get; }

        public Guid? DataFileId { get; }

        public ICompanySettingsProjection CompanySettings { get; }
    }
}
