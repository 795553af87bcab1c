// Stand-in for the platform's request objects (VALNEVIK.Huxley.API.DTO).
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.Payroll;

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
        EmployeePaymentFrequency PaymentFrequency { get; set; }
        PayrollEmploymentType EmploymentType { get; set; }
        PayrollEmploymentStatus EmploymentStatus { get; set; }
        /// <summary>An automatic zero pay run also takes inactive and terminated employees.</summary>
        bool IsAutoSendingZeroPayRun { get; set; }
        bool MultipleEmployees { get; set; }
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

    /// <summary>Hours of a timesheet entry or activity slip a pay run pays an employee.</summary>
    public interface ITimesheetEntryCalculationProjection
    {
        int? TimesheetId { get; set; }
        int? ActivitySlipId { get; set; }
        int EmployeeId { get; set; }
        int? HourlyWagesPayrollCategoryId { get; set; }
        decimal Hours { get; set; }
        int? JobId { get; set; }
    }
}
