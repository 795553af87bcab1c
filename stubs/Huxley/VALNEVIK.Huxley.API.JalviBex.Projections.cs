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
}
