// Stand-in for the platform's JalviBex read projections (VALNEVIK.Huxley.API.JalviBex.Projections).
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.Huxley.API.JalviBex.Projections
{
    /// <summary>When a recurring transaction is next due and how it repeats.</summary>
    public interface IScheduleProjection : IProjection
    {
        int TemplateId { get; }
        ScheduleFrequency Frequency { get; }
        DateTime StartDate { get; }
        DateTime NextDue { get; }
        DateTime? NextDue2 { get; }
        RepetitionType Recurrence { get; }
        int RemainingTimes { get; }
    }

    /// <summary>The company's name and address as payment summaries (and Single Touch Payroll) report them.</summary>
    public interface IPaymentSummaryCompanyDetailsProjection
    {
        string CompanyName { get; }
        string StreetAddress1 { get; }
        string StreetAddress2 { get; }
        string City { get; }
        string State { get; }
        string Postcode { get; }
        string Country { get; }
    }

    /// <summary>The company's ABN (or, starting "00", its WPN) and ABN branch, as payment summaries report them.</summary>
    public interface IPaymentSummaryCompanyContactDetailsProjection
    {
        string AbnWpn { get; }
        string AbnBranch { get; }
    }
}
