/*
 * A data-only business operation holding the id of a timesheet entry and the hours paid to set on
 * it.
 */
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Sets the hours paid of a timesheet entry.
    /// </summary>
    public class TimesheetEntryUpdateHoursPaidBusinessOperation : IBusinessOperation
    {
        public TimesheetEntryUpdateHoursPaidBusinessOperation(int timesheetEntryId, decimal hoursPaid)
        {
            TimesheetEntryId = timesheetEntryId;
            HoursPaid = hoursPaid;
        }

        public int TimesheetEntryId { get; }

        /// <summary>
        /// Stored exactly as passed; the constructor does not check or round the value, so zero or
        /// negative hours pass through.
        /// </summary>
        public decimal HoursPaid { get; }
    }
}
