// Stand-in for the platform's profit split entities (VALNEVIK.Huxley.API.Entities.ProfitSplit): how a
// company's yearly earnings are split between its partners' equity accounts.
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.ProfitSplit
{
    public enum ProfitSplitCompanyType
    {
        None,
        Individual,
        IndexChart,
    }

    public enum ProfitSplitAllocationType
    {
        Percentage,
    }

    public interface IProfitSplit : IAggregateRoot
    {
        ProfitSplitCompanyType CompanyType { get; set; }
        IList<IProfitSplitAllocation> ProfitSplitAllocations { get; set; }
    }

    /// <summary>One partner's share, booked to their current and retained earnings accounts.</summary>
    public interface IProfitSplitAllocation : IBusinessObject
    {
        int LineNumber { get; set; }
        int? CurrentEarningsAccountRecordId { get; set; }
        int? RetainedEarningsAccountRecordId { get; set; }
        ProfitSplitAllocationType AllocationType { get; set; }
        decimal AllocationValue { get; set; }
    }
}
