/*
 * Matches journal lines of source transactions to lines of destination transactions that share an
 * event identifier, then copies reconciliation status across the matched pairs. The matching
 * method applies a caller-supplied filter to source lines and checks account, job, side, amounts
 * and dates. CopyReconcilationStatus calls it with a filter that keeps cleared lines, then writes
 * Cleared and ReconciledDate onto each destination line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.API;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation
{
    internal class JournalReconcilationHelper : IJournalReconcilationHelper
    {
        public IEnumerable<JournalLineCopy> GetJournalLinesToCopyReconciliationOrBankFeedApproval(Tree<IBusinessOperation> context, IJournalTransactionService journalTransactionService, IList<IJournalTransaction> sourceJournalTransactions, IList<IJournalTransaction> destinationJournalTransactions, Func<IList<IJournalLine>, IList<IJournalLine>> filterJournalLines)
        {
            // The join followed by from is an inner join: source transactions with no lines or no
            // destination sharing their EventIdentifier produce no pairs, and a source matching
            // several destinations yields one pair for each.
            var pairings =
                     from source in sourceJournalTransactions.Where(t => t.JournalLines.Any())
                     join createdJournalTransaction in destinationJournalTransactions
                     on source.EventIdentifier equals createdJournalTransaction.EventIdentifier into createdJoin
                     from destination in createdJoin
                     select new { source, destination };

            var result = new List<JournalLineCopy>();

            foreach (var pairing in pairings)
            {
                // The filter runs once per pairing on a fresh list built from the source lines.
                var sourceJournalLines = filterJournalLines(pairing.source.JournalLines.Cast<IJournalLine>().ToList());
                // find all lines for the source
                foreach (IJournalLine createdJournalLine in pairing.destination.JournalLines)
                {
                    
                    // Takes the first filtered source line on the same account, job and side;
                    // nothing removes it afterwards, so one source line can be paired with several
                    // destination lines.
                    var matchingSourceLine =
                        sourceJournalLines.FirstOrDefault(x => x.AccountId == createdJournalLine.AccountId
                                                            && x.JobId == createdJournalLine.JobId
                                                            && x.IsCredit == createdJournalLine.IsCredit);

                    // Destination lines without an account are skipped; because the account ids
                    // are equal, matchingSourceLine.AccountId.Value below always has a value.
                    if (createdJournalLine.AccountId.HasValue && matchingSourceLine != null)
                    {
                        if (createdJournalLine.Amount.Value != matchingSourceLine.Amount.Value)
                        {
                            // Break ends the loop over this destination transaction's lines, so
                            // none of its later lines are paired either.
                            break;
                        }
                        if (createdJournalLine.Amount.ValueInLocalCurrency != matchingSourceLine.Amount.ValueInLocalCurrency)
                        {
                            break;
                        }
                        // The date window applies only when both dates are known, the source line
                        // is reconciled and the days differ.
                        if(createdJournalLine.JournalParent.DateOccurred.HasValue
                            && matchingSourceLine.JournalParent.DateOccurred.HasValue 
                            && matchingSourceLine.ReconciledDate.HasValue
                            && createdJournalLine.JournalParent.DateOccurred.Value.Date != matchingSourceLine.JournalParent.DateOccurred.Value.Date)
                        {
                            var reconciledDate = matchingSourceLine.ReconciledDate.Value;

                            // A destination dated after the source's reconciled date falls outside
                            // that reconciliation.
                            if (createdJournalLine.JournalParent.DateOccurred.Value.Date > reconciledDate.Date)
                            {
                                break;
                            }
                           
                            // When no previous reconciled date is returned, no lower bound is
                            // applied.
                            var previousReconciledDate = journalTransactionService.GetPreviousReconciledDate(context, matchingSourceLine.AccountId.Value, reconciledDate);
                            if(previousReconciledDate !=null && createdJournalLine.JournalParent.DateOccurred.Value.Date < previousReconciledDate.Value.Date)
                            {
                                break;
                            }

                        }
                        // A pair is recorded only after passing every check above.
                        result.Add(new JournalLineCopy { Source = matchingSourceLine, Destination = createdJournalLine });
                    }

                }
            }

            return result;
        }

        public void CopyReconcilationStatus(Tree<IBusinessOperation> context, IJournalTransactionService journalTransactionService, IList<IJournalTransaction> sourceJournalTransactions, IList<IJournalTransaction> destinationJournalTransactions)
        {
            // Only cleared source lines can be matched, so every destination updated below
            // receives Cleared as true along with the source's reconciled date.
            var lines = GetJournalLinesToCopyReconciliationOrBankFeedApproval(context,
                journalTransactionService,
                sourceJournalTransactions,
                destinationJournalTransactions,
                ujl => ujl.Where(t => t.Cleared).ToList());

            foreach (var line in lines)
            {
                line.Destination.Cleared = line.Source.Cleared;
                line.Destination.ReconciledDate = line.Source.ReconciledDate;
            }
        }
    }
}
