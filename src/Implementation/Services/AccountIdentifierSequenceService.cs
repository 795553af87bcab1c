/*
 * Keeps one numbering sequence per bank account and uses it to issue formatted identifiers,
 * chiefly receipt numbers for employee payment events. Sequences are looked up in the dictionary
 * that the operation context holds, keyed by an int, and matched on their AccountId. Whenever a
 * stored sequence's number changes, a business operation built from it is added as a child of the
 * context tree, so the change is recorded along with the rest of the operation.
 * UpdateChequeNumbers keeps its own per-call cache, so repeated events for one account draw from a
 * single shared sequence object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.API;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.Dynamic.Entities.Projections;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class AccountIdentifierSequenceService : IdentifierSequenceServiceBase<ISAPIAccountIdentifierSequence>, IAccountIdentifierSequenceService
    {
        /// <summary>
        /// The IncrementAndReturnFormattedValue
        /// </summary>
        /// <param name="context">The context<see cref="Tree{IBusinessOperation}"/></param>
        /// <param name="accountId">The accountId<see cref="int"/></param>
        /// <returns>The <see cref="string"/></returns>
        public string IncrementAndReturnFormattedValue(Tree<IBusinessOperation> context, int accountId)
        {
            // A null sequence skips the increment, and the method then returns null.
            var accountIdentifierSequence = FindAccountIdentifierSequence(context, accountId);

            // When the account has no sequence, nothing is incremented and no operation is queued.
            if (accountIdentifierSequence != null)
            {
                // Increment changes the sequence in place, so the AddChild that follows records
                // the new number.
                accountIdentifierSequence.Increment();
                context.AddChild(IdentifierSequenceNumberMapping.MapAccountIdentifierSequenceToBusinessOperation(
                    accountIdentifierSequence));
            }

            // The value returned is the one just recorded by the operation above.
            return accountIdentifierSequence != null ? accountIdentifierSequence.GetFormattedValue() : null;
        }

        /// <summary>
        /// The GetAccountIdentifierSequence
        /// </summary>
        /// <param name="context">The context<see cref="Tree{IBusinessOperation}"/></param>
        /// <param name="accountId">The accountId<see cref="int"/></param>
        /// <returns>The <see cref="ISequenceNumberProjection"/></returns>
        public ISequenceNumberProjection GetAccountIdentifierSequence(Tree<IBusinessOperation> context, int accountId)
        {
            // If the context has no sequence for the account, a new, unsaved one with default
            // settings is built. It is not added to the context, so a later lookup will not find
            // it.
            var accountIdentifierSequence = FindAccountIdentifierSequence(context, accountId) ??
                                            CreateAccountIdentifierSequence(accountId);

            // A sequence whose maximum is 999999 and whose prefix is two spaces is changed in
            // memory to the thirteen-digit maximum and an empty prefix, the same values a newly
            // created sequence gets. Any other combination is returned unchanged.
            if (accountIdentifierSequence.MaxValue == 999999 && accountIdentifierSequence.Prefix == "  ")
            {
                accountIdentifierSequence.MaxValue = 9999999999999;
                accountIdentifierSequence.Prefix = string.Empty;
            }

            return accountIdentifierSequence;
        }

        /// <summary>
        /// The GetAccountIdentifierSequence
        /// </summary>
        /// <param name="context">The context<see cref="Tree{IBusinessOperation}"/></param>
        /// <param name="accountIds">The accountId<see cref="int[]"/></param>
        /// <returns>The <see cref="ISequenceNumberProjection"/></returns>
        public IEnumerable<ISequenceNumberProjection> GetAccountIdentifierSequence(Tree<IBusinessOperation> context, int[] accountIds)
        {
            // Unlike the single-account overload, this one never creates sequences. It returns
            // null when the context holds no dictionary, and an empty result when no ids match.
            IDictionary<int, ISequenceNumberProjection> records = context.GetAccountIdentifierSequences();

            if (records == null)
            {
                return null;
            }

            // The filter runs lazily, each time the result is enumerated. Records with a null
            // AccountId are always excluded, and duplicate ids in accountIds make no difference.
            return
                records.Values.Where(
                    s => s.AccountId.HasValue && accountIds.Contains(s.AccountId.Value))
                    .Select(a => a);
        }

        /// <summary>
        /// The FindAccountIdentifierSequence
        /// </summary>
        /// <param name="context">The context<see cref="IScopedDictionary"/></param>
        /// <param name="accountId">The accountId<see cref="int"/></param>
        /// <returns>The <see cref="ISequenceNumberProjection"/></returns>
        private static ISequenceNumberProjection FindAccountIdentifierSequence(IScopedDictionary context, int accountId)
        {
            // Both a missing dictionary and a missing account give null. Callers treat null as "no
            // sequence", except GetAccountIdentifierSequence, which creates one.
            IDictionary<int, ISequenceNumberProjection> records = context.GetAccountIdentifierSequences();

            if (records == null)
            {
                return null;
            }

            // The comparison is on a nullable AccountId, so records without one never match. If
            // two records share an account, the first one enumerated wins.
            return records.Values.FirstOrDefault(s => s.AccountId == accountId);
        }

        /// <summary>
        /// The CreateAccountIdentifierSequence
        /// </summary>
        /// <returns>The <see cref="ISequenceNumberProjection"/></returns>
        public static ISequenceNumberProjection CreateAccountIdentifierSequence(int accountId)
        {
            // Id zero and a null ChangeCtr leave the sequence looking unsaved. LastNumber starts
            // at zero, so the first Increment starts from there.
            var identifierSequence = JalviBexDynamicType<ISequenceNumberProjection>.NewInstance();
            identifierSequence.Id = default(int);
            identifierSequence.ChangeCtr = null;
            identifierSequence.AccountId = accountId;
            identifierSequence.FormatSpecifier = string.Empty;
            identifierSequence.MaxValue = 9999999999999; //thirteen digits
            identifierSequence.Prefix = string.Empty;
            identifierSequence.LastNumber = default(int);
            identifierSequence.EventType = 2;
            identifierSequence.Type = 2;
            return identifierSequence;
        }

        /// <summary>
        /// The SetSequenceValue
        /// </summary>
        /// <param name="context">The context<see cref="Tree{IBusinessOperation}"/></param>
        /// <param name="accountId">The accountId<see cref="int"/></param>
        /// <param name="value">The value<see cref="int"/></param>
        public void SetSequenceValue(Tree<IBusinessOperation> context, int accountId, int value)
        {
            var record = FindAccountIdentifierSequence(context, accountId);
            // An account with no sequence in the context has nothing to set, as in
            // IncrementAndReturnFormattedValue.
            if (record == null)
            {
                return;
            }

            // The stored number is overwritten directly, with no check against MaxValue or against
            // numbers already issued.
            record.LastNumber = value;
            context.AddChild(IdentifierSequenceNumberMapping.MapAccountIdentifierSequenceToBusinessOperation(
                record));
        }

        /// <summary>
        /// The GetAccountIdentifierSequenceByAccountId
        /// </summary>
        /// <param name="context">The context<see cref="Tree{IBusinessOperation}"/></param>
        /// <param name="accountIdentifierSequences">The accountIdentifierSequences<see cref="IDictionary{int, ISequenceNumberProjection}"/></param>
        /// <param name="accountId">The accountId<see cref="int"/></param>
        /// <returns>The <see cref="ISequenceNumberProjection"/></returns>
        private ISequenceNumberProjection GetAccountIdentifierSequenceByAccountId(Tree<IBusinessOperation> context, IDictionary<int, ISequenceNumberProjection> accountIdentifierSequences, int accountId)
        {
            // Caches per account, so every call for the same account within one
            // UpdateChequeNumbers run returns the same object. Increments from earlier events
            // therefore carry on into later ones instead of restarting from the stored value.
            if (!accountIdentifierSequences.ContainsKey(accountId))
            {
                accountIdentifierSequences.Add(accountId, GetAccountIdentifierSequence(context, accountId));
            }

            return accountIdentifierSequences[accountId];
        }

        /// <summary>
        /// The UpdateChequeNumbers
        /// </summary>
        /// <param name="context">The context<see cref="Tree{IBusinessOperation}"/></param>
        /// <param name="paymentEvents">The paymentEvents<see cref="IEnumerable{IEmployeePaymentEvent}"/></param>
        public void UpdateChequeNumbers(Tree<IBusinessOperation> context, IEnumerable<IEmployeePaymentEvent> paymentEvents)
        {
            // This cache lives only for this call. It holds the single sequence object per account
            // that the loop increments.
            var accountIdentifierSequences = new Dictionary<int, ISequenceNumberProjection>();
            // Identifiers that are already taken are read once, up front, and then filtered by
            // account for each event.
            var reservedReceipts = context.GetAllocatedEventIds(paymentEvents);

            foreach (var paymentEvent in paymentEvents)
            {
                // Do not reallocate the eventId for existing receipts
                if (!paymentEvent.EventId.IsBlank())
                {
                    // Events that already have an EventId keep it and do not advance the sequence.
                    continue;
                }

                if (!paymentEvent.AccountId.HasValue)
                {
                    // Without an account there is no sequence to draw from, so the EventId is left
                    // as it is, possibly blank.
                    continue;
                }

                string allocatedReceiptNumber = null;

                int paymentEventAccountId = paymentEvent.AccountId.Value;

                var receiptNumbers = reservedReceipts.FilterByAccountId(paymentEventAccountId);

                var sequence = GetAccountIdentifierSequenceByAccountId(context, accountIdentifierSequences,
                    paymentEventAccountId);

                // Increments until a formatted value is not among the account's reserved numbers.
                // For example, if the last number was 1000 and 1001 and 1002 are reserved, the
                // loop passes over both and allocates 1003. Skipped increments still advance the
                // in-memory sequence, but only the winning value queues an operation.
                while (allocatedReceiptNumber == null && sequence != null)
                {
                    var formattedValue = sequence.Increment().GetFormattedValue();

                    if (!receiptNumbers.Contains(formattedValue))
                    {
                        context.AddChild(IdentifierSequenceNumberMapping.MapAccountIdentifierSequenceToBusinessOperation(
                            sequence));

                        allocatedReceiptNumber = formattedValue;
                    }
                }


                // If no sequence was available, the event gets an empty string rather than null.
                paymentEvent.EventId = allocatedReceiptNumber ?? string.Empty;
            }
        }
    }
}
