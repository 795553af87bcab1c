/*
 * Applies cash payment rules on top of the inherited transfer event service: it decides whether an
 * event may be financially edited or deleted, prepares events on insert and update, queues
 * follow-up operations on delete, builds the journal transaction and creates reversals. Decisions
 * read repository state through the execution context taken from the operation tree, while changes
 * are recorded as child business operations added to that tree. Insert passes the event to the
 * base class only after remainders, source, event id and lifecycle id are set. Delete picks its
 * sequence operation with the same precedence that AllocateNextEventId uses to number events.
 */
using VALNEVIK.JalviBex.API;
using VALNEVIK.JalviBex.API.AggregateRoots;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.BusinessOperations.FinancialImpactValidation;
using VALNEVIK.JalviBex.BusinessOperations.Validators.Create.BusinessEvent;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.BusinessLayer.API.Validators;
using VALNEVIK.Huxley.BusinessLayer.Operations.Validation;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Core.Utilities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.Core;
using System;
using System.Linq;
using ICashPaymentEvent = VALNEVIK.Huxley.API.Entities.ICashPaymentEvent;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class CashPaymentService : BaseTransferEventService<ISAPICashPaymentEvent>, ICashPaymentService
    {
        /// <summary>
        /// Each check can only refuse: the base rules run first, then electronic payment,
        /// electronic processing and bank deposit state, and true is returned only when none of
        /// them refuses.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(Tree<IBusinessOperation> context, ISAPICashPaymentEvent accountingEvent, bool? isIncludedInBankDeposit)
        {
            if (!base.EstablishIsFinanciallyEditable(context, accountingEvent, isIncludedInBankDeposit))
            {
                return false;
            }

            // Electronic payments are refused even while still new, whereas the processed flag
            // below is consulted only once the event has been saved.
            if (accountingEvent.IsElectronicPayment())
            {
                return false;
            }

            if (!accountingEvent.IsNew)
            {
                if (accountingEvent.IsElectronicallyProcessed.HasValue && accountingEvent.IsElectronicallyProcessed.Value)
                {
                    return false;
                }
            }

            // When the caller already knows the deposit state it is used as given, and true
            // blocks editing; null falls back to a repository lookup.
            if (isIncludedInBankDeposit.HasValue)
            {
                if (isIncludedInBankDeposit.Value)
                {
                    return false;
                }
            }
            else
            {
                // Unlike the deletable check, this repository lookup is made for new events too.
                var executionContext = context.GetExecutionContext();
                var repository = new CashReceiptEventQueryRepository();

                if (repository.IsIncludedInBankDeposit((IExecutionContext)executionContext, accountingEvent))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same kind of refusals as editing, but the repository's electronic payment
        /// inclusion check takes the place of the electronic payment test. Every lookup and flag
        /// check here is skipped for new events, so a new event is refused only by the base rules.
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(Tree<IBusinessOperation> context, ISAPICashPaymentEvent accountingEvent)
        {
            if (!base.EstablishIsFinanciallyDeletable(context, accountingEvent))
            {
                return false;
            }

            var executionContext = (IExecutionContext)context.GetExecutionContext();
            var cashPaymentRepository = new CashPaymentEventQueryRepository();

            if (!accountingEvent.IsNew && cashPaymentRepository.IsIncludedInElectronicPayment(executionContext, accountingEvent))
            {
                return false;
            }

            if (!accountingEvent.IsNew)
            {
                if (accountingEvent.IsElectronicallyProcessed.HasValue && accountingEvent.IsElectronicallyProcessed.Value)
                {
                    return false;
                }
            }

            var cashReceiptRepository = new CashReceiptEventQueryRepository();

            if (!accountingEvent.IsNew && cashReceiptRepository.IsIncludedInBankDeposit(executionContext, accountingEvent))
            {
                return false;
            }

            return true;
        }

        protected override void OnInsertEvent(Tree<IBusinessOperation> context, ISAPICashPaymentEvent cashPaymentEvent)
        {
            // Reversals are not redistributed here; only other events have remainders spread
            // across their CashPaymentEventLineBase lines.
            if (!cashPaymentEvent.IsReversal)
            {
                DistributeRemainderHelper.DistributeRemainders(cashPaymentEvent.Lines.OfType<CashPaymentEventLineBase>(), cashPaymentEvent);
            }

            // A missing source defaults to JalviBex; any other source that is already set is kept.
            if (cashPaymentEvent.CashPaymentEventSource == null || cashPaymentEvent.CashPaymentEventSource == TransactionSourceOption.JalviBex)
            {
                cashPaymentEvent.CashPaymentEventSource = TransactionSourceOption.JalviBex;
            }

            // Numbering and the lifecycle id are settled before base.OnInsertEvent, so the base
            // class receives the event with both already assigned.
            AllocateNextEventId(context, cashPaymentEvent);

            if (!cashPaymentEvent.LifecycleUID.HasValue)
            {
                cashPaymentEvent.LifecycleUID = BusinessEventLifeCycleUidHelper.GetNewId();
            }

            base.OnInsertEvent(context, cashPaymentEvent);

            // The contact log is added after the base insert, as it is in OnUpdateEvent.
            cashPaymentEvent.AddContactLog(context);
            UpdateRelatedElectronicallyProcessedEvents(context, cashPaymentEvent, !cashPaymentEvent.IsReversal, false);
        }

        protected override void OnUpdateEvent(Tree<IBusinessOperation> context, ISAPICashPaymentEvent cashPaymentEvent)
        {
            // Unlike insert, remainders are distributed on every update, reversals included.
            DistributeRemainderHelper.DistributeRemainders(cashPaymentEvent.Lines.OfType<CashPaymentEventLineBase>(), cashPaymentEvent);

            base.OnUpdateEvent(context, cashPaymentEvent);
            cashPaymentEvent.AddContactLog(context);
        }

        protected override void OnDeleteEvent(Tree<IBusinessOperation> context, ISAPICashPaymentEvent accountingEvent)
        {
            // The reversal link removal and any sequence operation are queued after whatever the
            // base delete adds.
            base.OnDeleteEvent(context, accountingEvent);

            UpdateRelatedElectronicallyProcessedEvents(context, accountingEvent, false, true);

            RemoveReversalReferenceToEvent(context, accountingEvent);

            // Mirrors AllocateNextEventId. Electronic payment lines take precedence and use the
            // ClientPayment sequence, a reversal uses ClientReceipt, and events numbered from the
            // per-account sequence queue no such operation.
            if (accountingEvent.Lines.OfType<ICashPaymentEventElectronicPaymentLine>().Any())
            {
                context.AddChild(new AssignLastEventIdIfEqualsLastBusinessOperation<ISAPICashPaymentEvent>(accountingEvent, IdentifierSequenceEventType.ClientPayment, accountingEvent.EventId));
                return;
            }

            if (accountingEvent.ReversedCashPaymentEventId != null)
            {
                context.AddChild(new AssignLastEventIdIfEqualsLastBusinessOperation<ISAPICashPaymentEvent>(accountingEvent, IdentifierSequenceEventType.ClientReceipt, accountingEvent.EventId));
                return;
            }
        }

        private static void UpdateRelatedElectronicallyProcessedEvents(Tree<IBusinessOperation> context, ISAPICashPaymentEvent accountingEvent, bool newIsElectronicallyProcessed, bool? isIncludedInBankDeposit)
        {
        }

        private static void RemoveReversalReferenceToEvent(Tree<IBusinessOperation> context, ISAPICashPaymentEvent accountingEvent)
        {
            // The operation's EventId is set from the numeric Id, not from the event's string
            // EventId.
            context.AddChild(new RemoveReversalReferenceToCashPaymentEventBusinessOperation(accountingEvent) { EventId = accountingEvent.Id });
        }

        protected override IJournalTransaction CreateJournalTransaction(Tree<IBusinessOperation> context, ISAPICashPaymentEvent accountingEvent)
        {
            // Only lines that implement IFinanceLine become journal lines, posted under the
            // CashExpense source journal type.
            var journalTransaction = CreateJournalTransaction(context, accountingEvent, SourceJournalType.CashExpense, accountingEvent.Lines.OfType<IFinanceLine>().ToList(), true);

            journalTransaction.Is13Period = accountingEvent.DateOccurredIs13Period;

            ClearJournalLinesForIsReadyForReconciliation(context, journalTransaction);

            return journalTransaction;
        }
        /// <summary>
        /// Runs the base mapping first and then overwrites the unit count for cash payment event
        /// lines; other finance lines keep whatever the base set.
        /// </summary>
        protected override void SetUnitCountInJournalLine(IJournalLine journalLine,
            IFinanceLine financeLine)
        {
            base.SetUnitCountInJournalLine(journalLine, financeLine);
            var cashpaymentEventLine = financeLine as ISAPICashPaymentEventLine;
            if (cashpaymentEventLine != null)
            {
                journalLine.UnitCount = cashpaymentEventLine.UnitCount;
            }
        }

        /// <summary>
        /// Picks one numbering scheme by precedence: electronic payment lines use the ClientPayment
        /// sequence, then a set ReversedCashPaymentEventId uses ClientReceipt, and otherwise the
        /// event's own account sequence is used. In the first two cases an EventId that is already
        /// filled is kept and no sequence is touched.
        /// </summary>
        private static void AllocateNextEventId(Tree<IBusinessOperation> context, ISAPICashPaymentEvent accountingEvent)
        {
            if (accountingEvent.Lines.OfType<ICashPaymentEventElectronicPaymentLine>().Any())
            {
                if (string.IsNullOrEmpty(accountingEvent.EventId))
                {
                    var identifierSequenceService = new IdentifierSequenceService();
                    accountingEvent.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(context, IdentifierSequenceEventType.ClientPayment);
                }

                return;
            }

            if (accountingEvent.ReversedCashPaymentEventId != null)
            {
                if (string.IsNullOrEmpty(accountingEvent.EventId))
                {
                    var identifierSequenceService = new IdentifierSequenceService();
                    accountingEvent.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(context, IdentifierSequenceEventType.ClientReceipt);
                }

                return;
            }

            // Without an account there is no per-account sequence, so EventId stays as supplied,
            // possibly empty.
            if (accountingEvent.AccountId == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(accountingEvent.EventId))
            {
                var identifierSequenceService = new AccountIdentifierSequenceService();
                accountingEvent.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(context, accountingEvent.AccountId.Value);
                return;
            }

            // A numeric id typed in on a new event moves the account sequence to that value. For
            // example, entering "120" calls SetSequenceValue with 120, while a non-numeric id such
            // as "A-7", or any id on a saved event, leaves the sequence untouched.
            int enteredEventId;

            if (accountingEvent.IsNew && int.TryParse(accountingEvent.EventId, out enteredEventId))
            {
                var identifierSequenceService = new AccountIdentifierSequenceService();
                identifierSequenceService.SetSequenceValue(context, accountingEvent.AccountId.Value, enteredEventId);
            }
        }

        /// <summary>
        /// Both reversal id properties point at the original, and the electronic processing and
        /// deposit flags are set to false so they do not carry over from the original. Because
        /// ReversedCashPaymentEventId is set, inserting the reversal with an empty EventId numbers
        /// it from the ClientReceipt sequence, unless it has electronic payment lines.
        /// </summary>
        public override ISAPICashPaymentEvent GetReversal(Tree<IBusinessOperation> context, ISAPICashPaymentEvent originalEvent)
        {
            var cashPaymentEvent = (ISAPICashPaymentEvent)ObjectCloner.CloneObject(originalEvent);
            cashPaymentEvent.Reverse();

            cashPaymentEvent.ReversalBusinessEventId = originalEvent.Id;
            cashPaymentEvent.ReversedCashPaymentEventId = originalEvent.Id;

            cashPaymentEvent.IsElectronicallyProcessed = false;
            cashPaymentEvent.IsDeposited = false;

            return cashPaymentEvent;
        }
    }
}
