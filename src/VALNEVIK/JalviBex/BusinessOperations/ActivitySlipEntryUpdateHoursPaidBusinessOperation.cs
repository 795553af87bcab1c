/*
 * Carries an activity slip id and the hours-paid value to set on it, as an immutable message with
 * no logic of its own.
 */
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Sets the hours paid of an activity slip.
    /// </summary>
    public class ActivitySlipEntryUpdateHoursPaidBusinessOperation : IBusinessOperation
    {
        public ActivitySlipEntryUpdateHoursPaidBusinessOperation(int activitySlipId, decimal hoursPaid)
        {
            ActivitySlipId = activitySlipId;
            HoursPaid = hoursPaid;
        }

        public int ActivitySlipId { get; }

        /// <summary>
        /// A decimal, so a fractional value such as 1.5 hours is kept exactly.
        /// </summary>
        public decimal HoursPaid { get; }
    }
}
