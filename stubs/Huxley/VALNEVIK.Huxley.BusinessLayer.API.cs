// Stand-in for the platform's line contracts (VALNEVIK.Huxley.BusinessLayer.API).
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>A line that posts an amount to an account (and a job).</summary>
    public interface IFinanceLine
    {
        int? AccountId { get; set; }
        int? JobId { get; set; }
        string Description { get; set; }
        IMutableAmount Amount { get; set; }
        decimal? AmountForeign { get; set; }
    }

    /// <summary>A line that carries a tax transaction.</summary>
    public interface ITaxableLine
    {
        ITaxTransaction TaxTransaction { get; set; }
    }
}
