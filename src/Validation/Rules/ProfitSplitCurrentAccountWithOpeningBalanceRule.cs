/*
 * Fails a profit split when any allocation's current earnings account has a non-zero opening
 * balance. The helper collects the line numbers of those allocations through the context's account
 * lookup. Evaluate fails if that list is not empty, and Parameters passes the same line numbers as
 * message arguments. Splits with company type None pass.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class ProfitSplitCurrentAccountWithOpeningBalanceRule : ObjectRule<IProfitSplit>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.ProfitSplitAllocationCurrentAccountWithOpeningBalance;

        public override IEnumerable<object> Parameters(IScopedDictionary context, IProfitSplit instance)
        {
            // Context can be NULL
            if (context == null)
            {
                // Without a context no accounts can be looked up, so no arguments are produced.
                return new object[] { };
            }

            var lines = GetNonZeroLines(context, instance);

            // When no line qualifies, the base class's parameters are used instead.
            return lines.Any()
                ? lines.Cast<object>()
                : base.Parameters(context, instance);
        }

        public override bool Evaluate([NotNull] IScopedDictionary context, IProfitSplit profitSplit)
        {
            // Allocations can be configured for other entities
            if (profitSplit.CompanyType == ProfitSplitCompanyType.None)
            {
                return true;
            }

            if (GetNonZeroLines(context, profitSplit).Any())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Allocations with no current earnings account, or one that is not in the file, are skipped;
        /// an unset opening balance counts as zero.
        /// </summary>
        private static IEnumerable<int> GetNonZeroLines(IScopedDictionary context, IProfitSplit profitSplit)
        {
            var lines = new List<int>();
            var accounts = context.GetAccounts();
            foreach (var allocation in profitSplit.ProfitSplitAllocations)
            {
                if (allocation.CurrentEarningsAccountRecordId.HasValue && accounts.TryGetValue(allocation.CurrentEarningsAccountRecordId.Value, out var account) && account.OpeningBalance.GetValueOrDefault() != 0m)
                {
                    lines.Add(allocation.LineNumber);
                }
            }
            return lines;
        }
    }
}
