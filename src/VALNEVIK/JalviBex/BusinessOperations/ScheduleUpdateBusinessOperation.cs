using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Saves a recurring transaction's schedule after it has been used.
    /// </summary>
    public class ScheduleUpdateBusinessOperation : IBusinessOperation
    {
        public ScheduleUpdateBusinessOperation(SchedulePayload schedulePayload)
        {
            SchedulePayload = schedulePayload;
        }

        public SchedulePayload SchedulePayload { get; }
    }
}
