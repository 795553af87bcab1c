// Stand-in for the platform's request objects (VALNEVIK.Huxley.API.DTO).
using System;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.DTO
{
    /// <summary>What a pay run is started with.</summary>
    public interface IPayRunParameters
    {
        bool IsTaxTableValid { get; set; }
        DateTime PaymentDate { get; set; }
        DateTime PayPeriodStart { get; set; }
        DateTime PayPeriodEnd { get; set; }
        IPayRunFilter Filter { get; set; }
        IPayRunLeaveInAdvance LeaveInAdvance { get; set; }
    }

    /// <summary>Which employees a pay run takes.</summary>
    public interface IPayRunFilter
    {
        int? EmployeeId { get; set; }
        string Identifiers { get; set; }
        IEnumerable<int> EmploymentClassificationIds { get; set; }
        IEnumerable<int> CustomList1ValueIds { get; set; }
        IEnumerable<int> CustomList2ValueIds { get; set; }
        IEnumerable<int> CustomList3ValueIds { get; set; }
    }

    /// <summary>How many pay periods of standard pay and of leave paid in advance a pay run pays.</summary>
    public interface IPayRunLeaveInAdvance
    {
        decimal StandardPayPeriod { get; set; }
        decimal LeaveInAdvancePeriod { get; set; }
    }
}
