/*
 * Pairs an identifier sequence with its sequence number so that both are saved together. The two
 * references are stored as given and cannot be replaced.
 */
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Saves an identifier sequence and its last number.
    /// </summary>
    public class SequenceNumberChangedBusinessOperation : IBusinessOperation
    {
        /// <summary>
        /// Neither reference is checked for null.
        /// </summary>
        public SequenceNumberChangedBusinessOperation(ISAPISequenceNumber sequenceNumber, ISAPIIdentifierSequence identifierSequence)
        {
            SequenceNumber = sequenceNumber;
            IdentifierSequence = identifierSequence;
        }

        public ISAPISequenceNumber SequenceNumber { get; }

        public ISAPIIdentifierSequence IdentifierSequence { get; }
    }
}
