// Stand-in for the platform's application-service request containers
// (VALNEVIK.Huxley.API.ApplicationServices.Container).
namespace VALNEVIK.Huxley.API.ApplicationServices.Container
{
    /// <summary>A request to close the current financial year and start the next one.</summary>
    public interface IStartNewFinancialYearContainer
    {
        /// <summary>The last month (1-12) of the new financial year.</summary>
        int LastMonth { get; set; }
    }
}
