// Stand-in for the platform's company-file licence (VALNEVIK.Huxley.API.Security.Licensing).
using VALNEVIK.Huxley.API.Configuration;

namespace VALNEVIK.Huxley.API.Security.Licensing
{
    public interface ICompanyFileLicence
    {
        IProductProfile ProductProfile { get; set; }
    }

    public interface IProductProfile
    {
        ComplianceRegion ComplianceRegion { get; set; }
    }
}
