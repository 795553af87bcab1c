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
        int FiscalYear { get; set; }
        int LastFiscalMonth { get; set; }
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

    /// <summary>What a profit split run does besides splitting current earnings.</summary>
    [System.Flags]
    public enum ProfitSplitOptions
    {
        None = 0,
        DeleteNonPartnerAccounts = 1,
        All = 2,
    }

    /// <summary>An account balance a profit split moves earnings into or out of.</summary>
    public interface IHaveProfitSplit
    {
        int AccountRecordId { get; set; }
        int? ParentAccountRecordId { get; set; }
        decimal CurrentBalance { get; set; }
        bool IsCurrentEarnings { get; set; }
        bool IsRetainedEarnings { get; set; }
    }
}
