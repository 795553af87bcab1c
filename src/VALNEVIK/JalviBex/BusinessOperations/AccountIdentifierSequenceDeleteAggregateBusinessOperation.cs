/*
 * Carries the ids of account identifier sequences to delete, as an immutable message.
 */
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes account identifier sequences.
    /// </summary>
    public class AccountIdentifierSequenceDeleteAggregateBusinessOperation : IBusinessOperation
    {
        /// <summary>
        /// Chains to the array constructor with a one-element array, so an id of 7 becomes { 7 }.
        /// </summary>
        public AccountIdentifierSequenceDeleteAggregateBusinessOperation(int id)
            : this(new[] { id })
        {
        }

        public AccountIdentifierSequenceDeleteAggregateBusinessOperation(int[] ids)
        {
            Ids = ids;
        }

        public int[] Ids { get; }
    }
}
