// Stand-in for the platform's financial-year request containers
// (VALNEVIK.Huxley.ApplicationServices.Container.API).
namespace VALNEVIK.Huxley.ApplicationServices.Container.API
{
    /// <summary>A financial year as a request names it.</summary>
    public class FinancialYearInfo
    {
    }

    /// <summary>A request to roll the company file back into the financial year before.</summary>
    public interface IRollbackFinancialYearContainer
    {
        FinancialYearInfo CurrentYear { get; set; }
    }
}
