/*
 * Carries the cash-receipt rules on top of the shared transfer-event handling. A receipt can be
 * edited or deleted financially only if the base rules allow it and it is not part of a bank
 * deposit. A receipt that is itself a bank deposit also cannot be edited. The insert, update and
 * delete hooks prepare the event, call into the base class and then add follow-up work: a contact
 * log, and on delete an operation that removes reversal references. The class also builds
 * cash-receipt journal transactions and creates reversals as modified clones of the original
 * event.
 */
using System.Linq;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class CashReceiptService : BaseTransferEventService<ISAPICashReceiptEvent>, ICashReceiptService
    {
        /// <summary>
        /// isIncludedInBankDeposit lets a caller pass in a known deposit state. If it is null, the
        /// state is looked up in the repository.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(Tree<IBusinessOperation> context, ISAPICashReceiptEvent accountingEvent,
          bool?  isIncludedInBankDeposit)
        {
            if (!base.EstablishIsFinanciallyEditable(context, accountingEvent, isIncludedInBankDeposit))
            {
                return false;
            }

            if (accountingEvent.IsBankDeposit)
            {
                return false;
            }

            // A supplied value of false is trusted as it is and skips the repository query.
            if (isIncludedInBankDeposit.HasValue)
            {
                if (isIncludedInBankDeposit.Value)
                {
                    return false;
                }
            }
            else
            {
                var executionContext = context.GetExecutionContext();

                if (new CashReceiptEventQueryRepository().IsIncludedInBankDeposit(executionContext,(ISAPIBusinessEvent)accountingEvent))
                {
                    return false;
                }
            }

            return true;
        }

        public override bool EstablishIsFinanciallyDeletable(Tree<IBusinessOperation> context, ISAPICashReceiptEvent accountingEvent)
        {
            if (!base.EstablishIsFinanciallyDeletable(context, accountingEvent))
            {
                return false;
            }

            var executionContext = context.GetExecutionContext();

            var queryRepo = new CashReceiptEventQueryRepository();

            // New events are not queried, since they cannot yet belong to a stored bank deposit.
            if (!accountingEvent.IsNew && queryRepo.IsIncludedInBankDeposit(executionContext, accountingEvent))
            {
                return false;
            }

            return true;
        }

        protected override void OnInsertEvent(Tree<IBusinessOperation> context, ISAPICashReceiptEvent cashReceiptEvent)
        {

            // On insert, remainders are distributed only for non-reversals. A reversal keeps the
            // line amounts it got from cloning and Reverse.
            if (!cashReceiptEvent.IsReversal)
            {
                cashReceiptEvent.Lines.OfType<CashReceiptEventLineBase>().DistributeRemainders(cashReceiptEvent);
            }


            // A null source is normalised to NotSpecified, so the stored event always has a value.
            if (cashReceiptEvent.CashReceiptEventSource == null ||
                cashReceiptEvent.CashReceiptEventSource == TransactionSourceOption.NotSpecified)
            {
                cashReceiptEvent.CashReceiptEventSource = TransactionSourceOption.NotSpecified;
            }

            // The EventId is assigned before the base insert runs, so the base processing already
            // sees the number.
            AllocateNextEventId(context, cashReceiptEvent);

            base.OnInsertEvent(context, cashReceiptEvent);

            cashReceiptEvent.AddContactLog(context);

            UpdateBankDepositRelatedEvents(context,cashReceiptEvent, isIncludedInBankDeposit:false);
        }

        protected override void OnUpdateEvent(Tree<IBusinessOperation> context, ISAPICashReceiptEvent cashReceiptEvent)
        {

            // On update, remainders are redistributed every time, reversal or not.
            cashReceiptEvent.Lines.OfType<CashReceiptEventLineBase>().DistributeRemainders(cashReceiptEvent);
  
            base.OnUpdateEvent(context, cashReceiptEvent);

            cashReceiptEvent.AddContactLog(context);
        }



        protected override void OnDeleteEvent(Tree<IBusinessOperation> context, ISAPICashReceiptEvent accountingEvent)
        {
            base.OnDeleteEvent(context, accountingEvent);

            UpdateBankDepositRelatedEvents(context, accountingEvent, isIncludedInBankDeposit: true, isDeleteAction: true);

            // This runs after the base delete and queues an operation keyed by the deleted event's
            // Id.
            RemoveReversalReferenceToEvent(context, accountingEvent);
        }

        protected override void SetUnitCountInJournalLine(IJournalLine journalLine, IFinanceLine financeLine)
        {
            base.SetUnitCountInJournalLine(journalLine, financeLine);

            // The unit count is copied only for cash-receipt lines. Other finance lines keep
            // whatever the base method set.
            var auditedLine = financeLine as ISAPICashReceiptEventLine;
            if (auditedLine != null)
            {
                journalLine.UnitCount = auditedLine.UnitCount;
            }
        }

        private void UpdateBankDepositRelatedEvents(Tree<IBusinessOperation> context,ISAPICashReceiptEvent accountingEvent, bool? isIncludedInBankDeposit, bool isDeleteAction = false)
        {
        }

        private static void RemoveReversalReferenceToEvent(Tree<IBusinessOperation> context, ISAPICashReceiptEvent accountingEvent)
        {
            context.AddChild(new RemoveReversalReferenceToCashReceiptEventBusinessOperation(accountingEvent)
            {
                EventId = accountingEvent.Id
            });
        }

        protected override IJournalTransaction CreateJournalTransaction(Tree<IBusinessOperation> context, ISAPICashReceiptEvent accountingEvent)
        {
            var journalTransaction = CreateJournalTransaction(context, accountingEvent, SourceJournalType.CashReceipt, accountingEvent.Lines.OfType<IFinanceLine>().ToList(), false);
            // The 13-period flag comes from the event's date. The journal lines are then cleared
            // for reconciliation readiness before the transaction is returned.
            journalTransaction.Is13Period = accountingEvent.DateOccurredIs13Period;
            ClearJournalLinesForIsReadyForReconciliation(context, journalTransaction);

            return journalTransaction;
        }



        private void AllocateNextEventId(Tree<IBusinessOperation> context, ISAPICashReceiptEvent accountingEvent)
        {
            // A caller-supplied EventId is kept. The number comes from the cash-receipt event-type
            // sequence, not from a per-account sequence.
            if (string.IsNullOrEmpty(accountingEvent.EventId))
            {
                var identifierSequenceService = new IdentifierSequenceService();
                accountingEvent.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(context, IdentifierSequenceEventType.CashReceipt);
            }
        }

        public override ISAPICashReceiptEvent GetReversal(Tree<IBusinessOperation> context, ISAPICashReceiptEvent originalEvent)
        {
            // The clone is reversed, and both reversal references point at the original's Id.
            // IsDeposited is reset so the reversal starts out undeposited.
            var reversedEvent = (ISAPICashReceiptEvent)originalEvent.CloneObject();
            reversedEvent.Reverse();
            reversedEvent.ReversedCashReceiptEventId = originalEvent.Id;
            reversedEvent.ReversalBusinessEventId = originalEvent.Id;
            reversedEvent.IsDeposited = false;

            return reversedEvent;
        }
    }
}
