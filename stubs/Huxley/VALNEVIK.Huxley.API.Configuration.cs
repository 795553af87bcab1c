// Stand-in for the platform's configuration enums (VALNEVIK.Huxley.API.Configuration).
namespace VALNEVIK.Huxley.API.Configuration
{
    /// <summary>The country whose rules (tax, payroll, addresses) a company file follows.</summary>
    public enum ComplianceRegion
    {
        Australia,
        NewZealand,
        India,
        Vatix,
        /// <summary>The short name some code uses for <see cref="Australia"/>.</summary>
        AU = Australia,
    }

    /// <summary>The product edition a company file is licensed for.</summary>
    public enum ProductCode
    {
        MoneyManager = 1,
        SmallBusinessManager,
    }
}
