/*
 * Carries an account's sequence number and its account identifier sequence together as one
 * business operation. Both are set once in the constructor and stored as given, nulls included,
 * and are read-only afterwards.
 */
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Saves an account's identifier sequence and its last number.
    /// </summary>
    public class AccountIdentifierSequenceChangedBusinessOperation : IBusinessOperation
    {
        public AccountIdentifierSequenceChangedBusinessOperation(ISAPISequenceNumber sequenceNumber, ISAPIAccountIdentifierSequence accountIdentifierSequence)
        {
            SequenceNumber = sequenceNumber;
            AccountIdentifierSequence = accountIdentifierSequence;
        }

        public ISAPISequenceNumber SequenceNumber { get; }

        public ISAPIAccountIdentifierSequence AccountIdentifierSequence { get; }
    }
}
