using System;
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.JalviBex.Extensions;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Queries;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Core.Query;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.API.Services.Events;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessLayer.Operations;
using VALNEVIK.JalviBex.QueryRepository.Repository;
using VALNEVIK.JalviBex.QueryRepository.Repository.AccountTransactions;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

using ExceptionCodes = VALNEVIK.Huxley.API.ExceptionCodes;
using ExceptionParameter = VALNEVIK.Huxley.API.ExceptionParameter;
using HuxleyDataException = VALNEVIK.Huxley.API.HuxleyDataException;
using IJournalLine = VALNEVIK.JalviBex.API.Entities.IJournalLine;
using IJournalTransaction = VALNEVIK.JalviBex.API.Entities.IJournalTransaction;
using SourceJournalType = VALNEVIK.Huxley.API.SourceJournalType;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Business service class for Transfer Events.
    /// </summary>
    /// <typeparam name="TIEvent">Type of the Event.</typeparam>
    public abstract class BaseTransferEventService<TIEvent> : BusinessEventService<TIEvent>, IBaseTransferEventService<TIEvent>
        where TIEvent : class, IBaseTransferEvent, IFinanciallyChangeableEvent
    {
        /// <summary>
        /// Establishes whether the event is financially editable.
        /// </summary>
        /// <param name="context">
        /// The given context.
        /// </param>
        /// <param name="accountingEvent">
        /// The accounting event.
        /// </param>
        /// <param name="isIncludedInBankDeposit">
        /// Whether this event has been included in a bank deposit.
        /// </param>
        /// <returns>
        /// The editable.
        /// </returns>
        public override bool EstablishIsFinanciallyEditable(Tree<IBusinessOperation> context, TIEvent accountingEvent, bool? isIncludedInBankDeposit)
        {
            return true;
        }

        /// <summary>
        /// EstablishIsFinanciallyDeletable callback.
        /// </summary>
        /// <param name="context">
        /// The given context.
        /// </param>
        /// <param name="accountingEvent">
        /// The accounting event.
        /// </param>
        /// <returns>
        /// The deletable.
        /// </returns>
        public override bool EstablishIsFinanciallyDeletable(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            return true;
        }

        /// <summary>
        /// Update the transfer with the details.
        /// </summary>
        /// <param name="context">
        /// The context representing the event.
        /// </param>
        /// <param name="accountingEvent">
        /// The accounting event.
        /// </param>
        protected override void OnUpdateEvent(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            // The base update runs first, so card information is applied after the standard event
            // update.
            base.OnUpdateEvent(context, accountingEvent);
            this.UpdateCardInformation(context, accountingEvent);
        }

        /// <summary>
        /// OnInsertEvent.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="accountingEvent">
        /// The accounting event.
        /// </param>
        protected override void OnInsertEvent(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            // The order matches OnUpdateEvent: the base insert runs first, then card information
            // is applied.
            base.OnInsertEvent(context, accountingEvent);
            this.UpdateCardInformation(context, accountingEvent);
        }

        /// <summary>
        /// Called from either OnInsertEvent or OnUpdateEvent at the end of it.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="accountingEvent">
        /// The accounting event.
        /// </param>
        protected virtual void UpdateCardInformation(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
        }

        /// <summary>
        /// Creates the journal transaction for the event.
        /// </summary>
        /// <param name="context">
        /// The given context.
        /// </param>
        /// <param name="accountingEvent">
        /// The accounting event.
        /// </param>
        /// <param name="journalType">
        /// The journal type.
        /// </param>
        /// <param name="financeLines">
        /// Finance lines.
        /// </param>
        /// <param name="isCredit">
        /// Whether this event is a credit entry.
        /// </param>
        /// <returns>
        /// The journal transaction.
        /// </returns>
        protected IJournalTransaction CreateJournalTransaction(
            Tree<IBusinessOperation> context,
            TIEvent accountingEvent,
            SourceJournalType journalType,
            IList<IFinanceLine> financeLines,
            bool isCredit)
        {
            // Consolidation of journal lines is on by default.
            return this.CreateJournalTransaction(context, accountingEvent, journalType, financeLines, isCredit, true);
        }

        /// <summary>
        /// Creates the journal transaction for the event.
        /// </summary>
        /// <param name="context">
        /// The given context.
        /// </param>
        /// <param name="accountingEvent">
        /// The accounting event.
        /// </param>
        /// <param name="journalType">
        /// The journal type.
        /// </param>
        /// <param name="financeLines">
        /// Finance lines.
        /// </param>
        /// <param name="isCredit">
        /// Whether this event is a credit entry.
        /// </param>
        /// <param name="consolidateLines">
        /// Whether the journal lines are consolidated.
        /// </param>
        /// <returns>
        /// The journal transaction.
        /// </returns>
        protected IJournalTransaction CreateJournalTransaction(
            Tree<IBusinessOperation> context,
            TIEvent accountingEvent,
            SourceJournalType journalType,
            IList<IFinanceLine> financeLines,
            bool isCredit,
            bool consolidateLines)
        {
            // The event id, memo and currency are copied onto the transaction before the lines are
            // added.
            IJournalTransaction result = this.CreateNewJournalTransaction(context, accountingEvent, journalType);

            result.EventIdentifier = accountingEvent.EventId;

            // Set the memo
            result.Description = accountingEvent.Memo;
            result.ForeignCurrencyId = accountingEvent.ForeignCurrencyId;
            result.ForeignCurrencyCode = accountingEvent.ForeignCurrencyCode;

            // Add the lines
            AddJournalLines(context, accountingEvent, result, isCredit, financeLines, consolidateLines);

            // If consolidation removed every line while finance lines exist, for example when
            // offsetting lines net to nothing, the lines are added again without consolidating.
            // This keeps the transaction from being left empty.
            if (!result.JournalLines.Any() && financeLines.Any() && consolidateLines)
            {
                // Lines from the first pass are already gone, because the list is empty when this
                // branch is taken.
                AddJournalLines(context, accountingEvent, result, isCredit, financeLines, false);
            }

            result.UpdateJournalParent();

            return result;
        }

        /// <summary>
        /// Clears the journal lines for IsReadyForReconciliation.
        /// </summary>
        /// <param name="context">
        /// The given context.
        /// </param>
        /// <param name="journalTransaction">
        /// The journal transaction.
        /// </param>
        protected static void ClearJournalLinesForIsReadyForReconciliation(Tree<IBusinessOperation> context, IJournalTransaction journalTransaction)
        {
            // This is off when the scoped value is absent. In that case the journal lines keep
            // their current Cleared state.
            bool isIrEnabled =
                context.GetScopedValue(
                    ScopedValues.IsReadyForReconciliationFromEventEnabled,
                    false,
                    false);
            if (!isIrEnabled)
            {
                return;
            }

            foreach (var lines in journalTransaction.JournalLines)
            {
                lines.Cleared = true;
            }
        }

        /// <summary>
        /// Adds the event account line, then the finance and tax lines, then optionally
        /// consolidates all lines on the transaction.
        /// </summary>
        private void AddJournalLines(
            Tree<IBusinessOperation> context,
            TIEvent accountingEvent,
            IJournalTransaction journalTransaction,
            bool isCredit,
            IList<IFinanceLine> financeLines, 
            bool consolidate)
        {
            // This lets an event with zero amount still get an account line when every finance
            // line is also zero. That way a transaction where everything is zero is not left
            // without lines.
            bool eventAmountAndLinesAreZero = accountingEvent.Amount.Value == decimal.Zero
                                              && financeLines.All(e => e.Amount.Value == decimal.Zero);
            // Create a line for the target account.
            if (accountingEvent.AccountId != null &&
                (accountingEvent.Amount.Value != decimal.Zero || eventAmountAndLinesAreZero))
            {
                int accountId = accountingEvent.AccountId.Value;
                // Amounts are stored as positive values, and the sign is carried by the credit
                // flag instead. For example, -50 becomes 50 with the side flipped.
                decimal lineAmount = System.Math.Abs(accountingEvent.Amount.Value);
                decimal lineForeignAmount = 0.00m;
                if (accountingEvent.AmountForeign != null)
                {
                    lineForeignAmount = System.Math.Abs(accountingEvent.AmountForeign.Value);
                }

                // Zero counts as non-negative and keeps the requested side.
                bool lineIsCredit = accountingEvent.Amount.Value >= decimal.Zero ? isCredit : !isCredit;

                IJournalLine journalLine = JournalServiceInstance.GetNewJournalLine();
                journalTransaction.JournalLines.Add(journalLine);
                SetJournalLine(journalLine, lineAmount, lineIsCredit, accountId, null, string.Empty, lineForeignAmount);
            }

            // Create a line for each finance line.
            this.CreateJournalLinesForFinancialLines(context, journalTransaction, financeLines, accountingEvent.AccountId, isCredit);

            if (consolidate)
            {
                JournalServiceInstance.ConsolidateLinesInTransaction(journalTransaction);
            }
        }

        /// <summary>
        /// Goes through the finance lines and creates a journal line for each one.
        /// </summary>
        /// <param name="context">The given context.</param>
        /// <param name="journalTransaction">The journal transaction.</param>
        /// <param name="financeLines">The finance lines.</param>
        /// <param name="accountId">The account of the event.</param>
        /// <param name="isCredit">Whether the event associated with these lines is a credit.</param>
        private void CreateJournalLinesForFinancialLines(Tree<IBusinessOperation> context, IJournalTransaction journalTransaction, IList<IFinanceLine> financeLines, int? accountId, bool isCredit)
        {
            foreach (IFinanceLine financeLine in financeLines)
            {
                // The finance lines sit on the side opposite the event account line, so the
                // transaction balances. For example, an event of 100 on credit against two lines
                // of 60 and 40 on debit.
                decimal lineAmount = financeLine.Amount.Value;
                bool lineIsCredit = !isCredit;
                decimal lineAmountForeign = financeLine.AmountForeign ?? 0.00m;

                // A line with no account is ignored only when its amount is zero. A non-zero
                // amount with no account throws.
                if (financeLine.AccountId == null)
                {
                    if (lineAmount != decimal.Zero)
                    {
                        throw new HuxleyDataException(ExceptionCodes.ValueCanNotBeIdentified);
                    }
                }
                else
                {
                    // A positive amount is a credit, a negative amount is a debit.
                    if (lineAmount < decimal.Zero)
                    {
                        lineAmount = -lineAmount;
                        // The foreign amount is negated together with the base amount, regardless
                        // of its own sign.
                        lineAmountForeign = -lineAmountForeign;
                        lineIsCredit = !lineIsCredit;
                    }

                    IJournalLine journalLine = JournalServiceInstance.GetNewJournalLine();
                    journalTransaction.JournalLines.Add(journalLine);
                    SetJournalLine(journalLine, lineAmount, lineIsCredit, financeLine.AccountId.Value, financeLine.JobId, financeLine.Description, lineAmountForeign);

                    this.SetUnitCountInJournalLine(journalLine, financeLine);
                }
            }

            // The tax lines use the finance line side, which is the opposite of the event's credit
            // flag.
            this.AddTaxComponentJournalLines(context, journalTransaction, financeLines, !isCredit, accountId);
        }

        /// <summary>
        /// Sets the unit count in journal line.
        /// </summary>
        /// <param name="journalLine">The journal line.</param>
        /// <param name="financeLine">The finance line.</param>
        protected virtual void SetUnitCountInJournalLine(IJournalLine journalLine, IFinanceLine financeLine)
        {
        }

        /// <summary>
        /// Overwrites every posting field of the line, and sets the job to null when none is given.
        /// </summary>
        private static void SetJournalLine( 
            IJournalLine journalLine, 
            decimal lineAmount, 
            bool lineIsCredit, 
            int accountId, 
            int? jobId, 
            string description,
            decimal amountForeign = 0.00m)
        {
            journalLine.Amount.Value = lineAmount;
            journalLine.IsCredit = lineIsCredit;
            journalLine.AccountId = accountId;
            journalLine.JobId = jobId;
            journalLine.Description = description;
            journalLine.AmountForeign = amountForeign;
        }

        private void AddTaxComponentJournalLines(Tree<IBusinessOperation> context, IJournalTransaction journalTransaction, IEnumerable<IFinanceLine> financeLines, bool isCredit, int? eventAccountId)
        {
            // A component whose tax code id is missing from this dictionary throws
            // KeyNotFoundException.
            IDictionary<int, ITaxCodeProjection> taxCodes = context.GetTaxCodes();
            foreach (IFinanceLine financeLine in financeLines)
            {
                ITaxableLine taxableLine = financeLine as ITaxableLine;
                if (taxableLine == null || taxableLine.TaxTransaction == null)
                {
                    continue;
                }

                foreach (ITaxTransactionComponent taxTransactionComponent in taxableLine.TaxTransaction.Component)
                {
                    bool createJournalLine = true;
                    var taxCode = taxCodes[taxTransactionComponent.TaxCodeId];

                    // On supplier invoices and payments, goods, import and purchase service codes
                    // are treated as tax-inclusive. They do not get the standard pair of tax
                    // lines, but are handled in the else branches below.
                    if (
                        taxCode.CodeType == TaxCodeType.Goods ||
                        taxCode.CodeType == TaxCodeType.Import ||
                        taxCode.CodeType == TaxCodeType.PurchaseService)
                    {
                        //// Only in the case where it is a bill or a bill payment are we doing tax inclusive, as
                        //// the item lines are tax inclusive
                        if (journalTransaction.JournalType == SourceJournalType.SupplierInvoice ||
                            journalTransaction.JournalType == SourceJournalType.SupplierPayment)
                        {
                            createJournalLine = false;
                        }
                    }

                    if (createJournalLine)
                    {
                        var taxLinesCreated = this.CreateTaxComponentJournalLines(
                            taxTransactionComponent, isCredit, string.Empty, eventAccountId, financeLine.AccountId);

                        JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, taxLinesCreated, true);
                    }
                    else if (financeLine.Amount.Value == decimal.Zero && taxTransactionComponent.Amount.Value == decimal.Zero)
                    {
                        continue;
                    }
                    else
                    {
                        List<IJournalLine> journalLines = new List<IJournalLine>();

                        // For imports the balancing line posts to the tax code's paid account, and
                        // account 0 is used if none is set. Other codes post to the event account,
                        // also 0 if none is set.
                        if (taxCode.CodeType == TaxCodeType.Import)
                        {
                            //// when it is imports, the creditor account is the account associated with the GST-PAID tax code
                            //// otherwise, the account is taken from the finance line
                            journalLines.Add(JournalServiceInstance.GetNewNormalizedJournalLine(taxCode.PaidAccountId.GetValueOrDefault(), taxTransactionComponent.Amount.Value, !isCredit, null, string.Empty, taxTransactionComponent.AmountForeign, null));
                        }
                        else
                        {
                            journalLines.Add(JournalServiceInstance.GetNewJournalLine(eventAccountId.GetValueOrDefault(), taxTransactionComponent.Amount.Value, !isCredit, null, string.Empty, taxTransactionComponent.AmountForeign));
                        }

                        // This moves the tax amount onto the finance line's account on the
                        // opposite side, so the pair nets to zero.
                        journalLines.Add(this.CreateNewJournalLine(financeLine.AccountId, financeLine.JobId, financeLine.Description, taxTransactionComponent.Amount.Value, isCredit, amountForeign: taxTransactionComponent.AmountForeign));
                        JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, journalLines, true);
                    }
                }
            }      
        }
    }
}
