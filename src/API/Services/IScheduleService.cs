/*
 * Reschedules a schedule projection and returns a payload; the occurrence date may be null.
 */
using System;
using VALNEVIK.Huxley.API.JalviBex.Projections;
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IScheduleService
    {
        SchedulePayload PerformReschedule(IScheduleProjection schedule, DateTime? dateOccurred);
    }
}
