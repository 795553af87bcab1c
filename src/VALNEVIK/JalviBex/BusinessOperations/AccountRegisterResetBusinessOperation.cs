/*
 * Carries two amounts, normal-period and 13th-period, to set on each of the given account register
 * rows.
 */
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Sets the amounts of the given account register rows.
    /// </summary>
    public class AccountRegisterResetBusinessOperation : IBusinessOperation
    {
        /// <summary>
        /// The same two amounts apply to every id in registerIds, and the array reference is stored
        /// as passed, not copied.
        /// </summary>
        public AccountRegisterResetBusinessOperation(decimal amount, decimal amount13Period, int[] registerIds)
        {
            Amount = amount;
            Amount13Period = amount13Period;
            RegisterIds = registerIds;
        }

        public decimal Amount { get; }

        public decimal Amount13Period { get; }

        public int[] RegisterIds { get; }
    }
}
