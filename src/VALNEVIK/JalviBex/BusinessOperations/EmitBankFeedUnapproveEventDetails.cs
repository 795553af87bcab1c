using System;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// What an unapprove event tells: the date of the bank-feed transaction and whether a bank-feed
    /// rule had created the business event.
    /// </summary>
    public class EmitBankFeedUnapproveEventDetails
    {
        public DateTime TransactionDateTime { get; set; }

        public bool RuleApplied { get; set; }
    }
}
