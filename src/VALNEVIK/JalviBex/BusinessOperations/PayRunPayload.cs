using System;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>A pay run as the Single Touch Payroll gateway is sent it: its period and flags, the employer and each pay.</summary>
    public class PayRunPayload
    {
        public Guid PayrunId { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public DateTime PayOnDate { get; set; }

        public DateTime SubmissionTime { get; set; }

        public bool Amendment { get; set; }

        public bool Reversed { get; set; }

        public bool Adjustment { get; set; }

        public StpPayload.EmployerDetails EmployerDetails { get; set; }

        public StpPayload.PayloadMetadata Metadata { get; set; }

        public List<StpPayload.PayEvent> PayEvents { get; set; }
    }
}
