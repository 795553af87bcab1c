/*
 * Carries a changed account identifier sequence together with a flag that tells whether the
 * sequence is already stored, so a save can tell an update from an insert.
 */
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Saves a new or changed account identifier sequence.
    /// </summary>
    public class AccountIdentifierSequenceUpdateBusinessOperation : IBusinessOperation
    {
        public AccountIdentifierSequenceUpdateBusinessOperation(AccountIdentifierSequenceChangedBusinessOperation accountIdentifierSequenceChanged, bool isExisting)
        {
            AccountIdentifierSequenceChanged = accountIdentifierSequenceChanged;
            IsExisting = isExisting;
        }

        public AccountIdentifierSequenceChangedBusinessOperation AccountIdentifierSequenceChanged { get; }

        /// <summary>
        /// True for a sequence already stored, false for a new one.
        /// </summary>
        public bool IsExisting { get; }
    }
}
