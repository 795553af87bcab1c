/*
 * Names the sequence numbers to delete by id, given as one id or as an array.
 */
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes sequence numbers.
    /// </summary>
    public class SequenceNumberDeleteAggregateBusinessOperation : IBusinessOperation
    {
        /// <summary>
        /// Wraps the single id in a one-element array, so Ids has the same shape either way.
        /// </summary>
        public SequenceNumberDeleteAggregateBusinessOperation(int id)
            : this(new[] { id })
        {
        }

        public SequenceNumberDeleteAggregateBusinessOperation(int[] ids)
        {
            Ids = ids;
        }

        public int[] Ids { get; }
    }
}
