using System;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// The new state of a recurring transaction's schedule after an occurrence; a member left null
    /// is not changed.
    /// </summary>
    public class SchedulePayload
    {
        public int RecordId { get; set; }

        public DateTime? LastDue { get; set; }

        public DateTime? NextDue { get; set; }

        public DateTime? NextDue2 { get; set; }

        public int? RemainingTimes { get; set; }
    }
}
