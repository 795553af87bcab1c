/*
 * Database rule that fails a profit split allocation when the queued lookup reports that its
 * current earnings account is referenced by journal transactions. Initialization queues that
 * lookup and sets the rule's key from the account id. Evaluate reads the stored flag under the
 * key, and Parameters supplies the account's number and name for the message. Both methods resolve
 * the account from the context in the same way, so they skip the same cases.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.JalviBex.QueryRepository.Repositories.Extensions;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class ProfitSplitAllocationAccountHasTransactionsRule : DatabaseRule<IProfitSplitAllocation>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.ProfitSplitAllocationAccountHasTransactions;

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IProfitSplitAllocation instance)
        {
            // An unset account id is passed to the lookup as 0, while the key is set from the
            // nullable id itself. Evaluate passes unset ids before it reads the key.
            yield return new DoesAccountReferenceAnyJournalTransactionsInitializationOperation(instance.CurrentEarningsAccountRecordId.GetValueOrDefault(), () => SetKey(instance.CurrentEarningsAccountRecordId));
        }

        public override bool Evaluate(IScopedDictionary context, IProfitSplitAllocation allocation)
        {
            if (allocation == null)
            {
                return true;
            }
            var accountId = allocation.CurrentEarningsAccountRecordId;
            if (!accountId.HasValue)
            {
                return true;
            }
            // An account id that is not found in the context counts as nothing to check, so the
            // allocation passes.
            var account = context.GetAccountById<IAccountValidationProjection>(accountId);
            if (account == null)
            {
                return true;
            }
            // A missing stored flag reads as false and passes; only a stored true fails the rule.
            if (!context.GetScopedValue(Key, defaultVal: false))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Yields nothing in each case where Evaluate passes early; otherwise it yields one display
        /// string for the account.
        /// </summary>
        public override IEnumerable<object> Parameters(IScopedDictionary context, IProfitSplitAllocation allocation)
        {
            if (allocation == null)
            {
                yield break;
            }
            var accountId = allocation.CurrentEarningsAccountRecordId;
            if (!accountId.HasValue)
            {
                yield break;
            }
            var account = context.GetAccountById<IAccountValidationProjection>(accountId);
            if (account == null)
            {
                yield break;
            }
            yield return account.ToAccountNumberAndNameDisplayFormat();
        }
    }
}
