// Stand-in for the platform's company-file licence (VALNEVIK.Huxley.API.Security.Licensing).
using System;
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.API.Security.Licensing
{
    public interface ICompanyFileLicence
    {
        IProductProfile ProductProfile { get; set; }

        /// <summary>The company file's id, as outside services know it.</summary>
        Guid? DataFileGuid { get; set; }
    }

    public interface IProductProfile
    {
        ComplianceRegion ComplianceRegion { get; set; }
    }
}
