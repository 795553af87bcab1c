/*
 * Carries the bank-feed journal line pairs to delete, where each pair names a bank-feed
 * transaction and a journal line, as an immutable message.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the approvals (bank-feed transaction and journal line pairs) given.
    /// </summary>
    public class DeleteBankFeedJournalLinesByBankFeedTransactionIdAndJournalLineIdBusinessOperation : IBusinessOperation
    {
        public DeleteBankFeedJournalLinesByBankFeedTransactionIdAndJournalLineIdBusinessOperation(IEnumerable<ISAPIBankFeedJournalLine> bankFeedJournalLines)
        {
            BankFeedJournalLines = bankFeedJournalLines;
        }

        /// <summary>
        /// The sequence is stored as given and not enumerated, so a lazy query runs only when this
        /// property is read.
        /// </summary>
        public IEnumerable<ISAPIBankFeedJournalLine> BankFeedJournalLines { get; }
    }
}
