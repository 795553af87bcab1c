/*
 * Profit split business object service, adding a call that creates a new financial year's profit
 * split from the current one.
 */
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.CommonLedger.API
{
    public interface IProfitSplitService : IBusinessObjectService<IProfitSplit>
    {
        /// <summary>
        /// Takes the operation tree, a year and a month, and returns a tree.
        /// </summary>
        Tree<IBusinessOperation> CreateProfitSplitForNewFinancialYearFromCurrent(Tree<IBusinessOperation> context, int year, int mth);
    }
}
