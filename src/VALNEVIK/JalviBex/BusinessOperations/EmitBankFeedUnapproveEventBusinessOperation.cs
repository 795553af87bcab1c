/*
 * Carries one EmitBankFeedUnapproveEventDetails entry per unapproved bank-feed match, each giving
 * the transaction date and whether a rule created the business event.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Sends an event for each unapproved bank-feed match.
    /// </summary>
    public class EmitBankFeedUnapproveEventBusinessOperation : IBusinessOperation
    {
        public EmitBankFeedUnapproveEventBusinessOperation(IEnumerable<EmitBankFeedUnapproveEventDetails> emitBankFeedUnapproveEventDetails)
        {
            EmitBankFeedUnapproveEventDetails = emitBankFeedUnapproveEventDetails;
        }

        /// <summary>
        /// Stored as given, without enumeration or copying, so a lazy sequence runs only when it is
        /// read.
        /// </summary>
        public IEnumerable<EmitBankFeedUnapproveEventDetails> EmitBankFeedUnapproveEventDetails { get; }
    }
}
