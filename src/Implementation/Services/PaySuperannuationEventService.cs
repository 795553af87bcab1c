/*
 * Turns a superannuation payment event into a journal and queues the follow-up work around
 * inserting it. On insert, the event id is assigned first and the base insert runs. Then one
 * liability update child is added to the operation tree per line. For a non-reversal, each
 * employee payment event is also locked, and a super batch payment operation is queued with the
 * live super API url, app version, token, data file guid and employee projection. The journal has
 * an optional balancing bank line plus one line per event line. Two read methods return
 * projections already held in the tree's scoped values.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.API.Constants;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Constants;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Core;

#endregion

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <inheritdoc cref="IPaySuperannuationEventService" />
    public class PaySuperannuationEventService : BaseTransferEventService<IPaySuperannuationEvent>,
                                                 IPaySuperannuationEventService
    {
        #region Methods

        /// <summary>
        /// Builds the journal for the event. When a bank account is set, one line on it carries the
        /// net of all event lines, so it balances the per-line entries. For example, lines of 300
        /// and -50 give a total of 250: a 250 credit to the bank, a 300 debit and a 50 credit on
        /// the lines, so each side comes to 300.
        /// </summary>
        protected override IJournalTransaction CreateJournalTransaction(Tree<IBusinessOperation> context,
                                                                        IPaySuperannuationEvent accountingEvent)
        {
            var lJournalTransaction = CreateNewJournalTransaction(context, accountingEvent,
                                                                  SourceJournalType.PaySuperannuation);

            lJournalTransaction.EventIdentifier = accountingEvent.EventId;
            lJournalTransaction.Description = accountingEvent.Memo;

            //Credit the bank account
            if (accountingEvent.AccountId.HasValue)
            {
                var lTotalAmount =
                    accountingEvent.Lines.Sum(l => l.Amount.Value);
                // A zero or positive total credits the bank. A negative total goes in as a
                // non-credit line for its absolute amount, so -120 becomes 120 on the other side.
                var lIsCredit = lTotalAmount >= 0;
                var lTotalAmountundSigned = Math.Abs(lTotalAmount);
                var lJournalLineHeader = JournalServiceInstance.GetNewJournalLine(accountingEvent.AccountId.Value,
                                                                                  lTotalAmountundSigned, lIsCredit,
                                                                                  null,
                                                                                  accountingEvent.Memo);

                JournalServiceInstance.ConsolidateLineIntoTransaction(lJournalTransaction, lJournalLineHeader);
            }

            var lJournalLines = CreatePaySuperannuationEventLineJournalLines(accountingEvent.Lines);

            JournalServiceInstance.ConsolidateLinesIntoTransaction(lJournalTransaction, lJournalLines);

            return lJournalTransaction;
        }

        /// <summary>
        /// The event id is filled in before the base insert, so the journal carries it, and the
        /// liabilities are updated after.
        /// </summary>
        protected override void OnInsertEvent(Tree<IBusinessOperation> context,
                                              IPaySuperannuationEvent accountingEvent)
        {
            // The id must be set before the journal is built and before the batch payment
            // operation is queued below, because both take it from the event.
            UpdateEventIdIfNull(context, accountingEvent);
            base.OnInsertEvent(context, accountingEvent);
            // Liability updates are queued for reversals as well, with the paid flag cleared, so
            // reversing an event sends its liabilities back as unpaid.
            UpdateEmployeePaymentEvent(context, accountingEvent, !accountingEvent.IsReversal);

            // A reversal stops here, so no batch payment operation is queued for it.
            if (accountingEvent.IsReversal)
            {
                return;
            }

            // Everything the batch payment operation is built with is read from the tree's
            // execution context and scoped values at insert time.
            var apiUrl = context.GetExecutionContext().Configuration.LiveSuperApiUrl;
            var appVersion = context.GetExecutionContext().ApplicationVersion;
            var accessToken = context.GetScopedValue(AuthenticationTokenScopeValues.AuthenticationToken, false, string.Empty);

            var licence = context.GetExecutionContext().Licence;
            var referenceData = JalviBexDynamicType<IPaySuperBatchReferenceData>.NewInstance();
            referenceData.PaySuperEmployees = context.GetPaySuperEmployeeProjection();

            context.AddChild(new CreateSuperBatchPaymentOperation(accountingEvent, apiUrl, appVersion, accessToken,
                                                                  licence.DataFileGuid, referenceData));
        }

        /// <summary>
        /// Leaves an id that is already set untouched. Otherwise it increments the payroll payment
        /// sequence and stores the formatted value, so each call on an event without an id consumes
        /// one number.
        /// </summary>
        private void UpdateEventIdIfNull(Tree<IBusinessOperation> context,
                                         IPaySuperannuationEvent accountingEvent)
        {
            if (accountingEvent.EventId != null)
            {
                return;
            }

            var lIdentifierSequenceService = new IdentifierSequenceService();
            var lEventId = lIdentifierSequenceService.IncrementAndReturnFormattedValue(context,
                                                                                       IdentifierSequenceEventType
                                                                                          .PayrollPayment);
            accountingEvent.EventId = lEventId;
        }

        /// <summary>
        /// Renumbers the lines from zero in enumeration order, overwriting any numbers they already
        /// had: three lines become 0, 1 and 2.
        /// </summary>
        protected override void ProcessLineCollection(IPaySuperannuationEvent instance)
        {
            var lLineNumber = 0;

            foreach (var accountingEventLine in instance.Lines)
            {
                accountingEventLine.LineNumber = lLineNumber++;
            }
        }

        /// <summary>
        /// Queues one liability update per line carrying isLiabilityPaid. Only when the liability
        /// is paid is each line's employee payment event also queued to become non-editable. If
        /// several lines share an employee payment event id, that lock is queued once per line.
        /// </summary>
        private void UpdateEmployeePaymentEvent(Tree<IBusinessOperation> context,
                                                IPaySuperannuationEvent eventToUpdate,
                                                bool isLiabilityPaid)
        {
            foreach (IPaySuperannuationEventLine lLine in eventToUpdate.Lines)
            {
                context.AddChild(
                    new EmployeePaymentEventLiabilityUpdateBusinessOperation(lLine.EmployeePaymentEventLineId,
                                                                             isLiabilityPaid));

                if (isLiabilityPaid)
                {
                    context.AddChild(
                        new EmployeePaymentEventIsEditableUpdateBusinessOperation(lLine.EmployeePaymentEventId, false));
                }
            }
        }

        /// <summary>
        /// Select is lazy, so CreateJournalLine runs for each line only when the journal service
        /// enumerates the sequence while merging it into the returned list.
        /// </summary>
        private IEnumerable<IJournalLine> CreatePaySuperannuationEventLineJournalLines(
            IEnumerable<IPaySuperannuationEventLine> lines)
        {
            var lReturnLines = new List<IJournalLine>();
            var lJournalLines = lines.Select(CreateJournalLine);
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(lReturnLines, lJournalLines);
            return lReturnLines;
        }

        private IJournalLine CreateJournalLine(IPaySuperannuationEventLine accountingEventLine)
        {
            // The sign is opposite to the bank line's. A positive amount such as 80 is an 80 debit
            // on the line's account, and a negative one such as -80 is an 80 credit. Zero is a
            // non-credit line of 0.
            var lIsCredit = accountingEventLine.Amount.Value < 0;

            var lAmount = Math.Abs(accountingEventLine.Amount.Value);

            return CreateNewJournalLine(accountingEventLine.AccountId,
                                        null,
                                        String.Empty,
                                        lAmount,
                                        lIsCredit);
        }

        /// <summary>
        /// Reads the summary dictionary the tree holds in its scoped values, drops the integer
        /// keys, and returns the projections oldest first by DateOccurred.
        /// </summary>
        public IList<IPaySuperSummaryProjection> LoadSuperSummary(Tree<IBusinessOperation> businessOperationTree)
        {
            return businessOperationTree.GetScopedValue<ScopedValues, IDictionary<int, IPaySuperSummaryProjection>>(
                                                        ScopedValues.PaySuperEmployeeSummaryProjections).Values
                                        .OrderBy(c => c.DateOccurred).ToListWithCheck();
        }

        /// <summary>
        /// Returns the same transaction CreateJournalTransaction builds for the event, for callers
        /// outside the class hierarchy.
        /// </summary>
        public IJournalTransaction RecapJournalTranaction(Tree<IBusinessOperation> context,
                                                          IPaySuperannuationEvent accountingEvent)
        {
            return CreateJournalTransaction(context, accountingEvent);
        }

        /// <inheritdoc cref="RetrievePaySuperEventByIdBusinessOperation" />
        public IPaySuperEventProjection GetPaySuperEventById(Tree<IBusinessOperation> context)
        {
            // Returns whatever projection is stored in scope under ScopeKeyGetSuperEventById; this
            // method does not query for it.
            return context.GetScopedValue<string, IPaySuperEventProjection>(ScopeKeyGetSuperEventById);
        }

        #endregion

        #region Constants Fields

        /// <summary>
        /// Public, so code that stores the projection and this reader use the same scope key.
        /// </summary>
        public const string ScopeKeyGetSuperEventById = "GetSuperEventByIdProjection";

        #endregion
    }
}
