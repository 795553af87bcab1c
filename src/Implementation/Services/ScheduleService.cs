/*
 * Computes a schedule's next state after an occurrence and returns it as a SchedulePayload without
 * changing the schedule itself. LastDue is set to the given date, and the remaining count drops by
 * one for count-limited schedules. NextDue is advanced from the current NextDue by the frequency's
 * step through CalculateNextDueDateHelper. Day-based frequencies add a fixed number of days, while
 * month- and year-based ones also pass StartDate to the helper.
 */
using System;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API.JalviBex.Projections;
using VALNEVIK.Huxley.API.Entities;
using IScheduleService = VALNEVIK.JalviBex.BusinessLayer.API.Services.IScheduleService;
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
  public class ScheduleService : IScheduleService
  {
    #region IScheduleService Members

    /// <summary>
    /// Creates the schedule payload to be applied by the Schedule Operation.
    /// </summary>    
    /// <param name="schedule"></param> 
    /// <param name="dateOccurred">The date occurred of the parent bill.</param>
    /// <returns></returns>
    public SchedulePayload PerformReschedule(IScheduleProjection schedule, DateTime? dateOccurred)
    {
      SchedulePayload returnvalue = new SchedulePayload
      {
        RecordId = schedule.Id
      };

      // LastDue takes the parent's date exactly as given, including null.
      returnvalue.LastDue = dateOccurred;

      //update remaining times.
      if (schedule.Recurrence == RepetitionType.UntilSpecifiedNoOfTimes)
      {
        // At zero, RemainingTimes is not assigned, so it cannot go negative; other recurrence
        // types never assign it.
        if (schedule.RemainingTimes > 0)
        {
         returnvalue.RemainingTimes = schedule.RemainingTimes - 1;
        }
      }

      // A frequency not listed here leaves NextDue unassigned in the payload.
      switch (schedule.Frequency)
      {
        case ScheduleFrequency.Daily:
          {
            returnvalue.NextDue = CalculateNextDueDateHelper.ByDays(schedule.NextDue, 1);
            break;
          }
        case ScheduleFrequency.Weekly:
          {
            returnvalue.NextDue = CalculateNextDueDateHelper.ByDays(schedule.NextDue, 7);
            break;
          }
        case ScheduleFrequency.Fortnightly:
          {
            returnvalue.NextDue = CalculateNextDueDateHelper.ByDays(schedule.NextDue, 14);
            break;
          }
        // The two due dates alternate: the old second date becomes NextDue, and the new second
        // date is one month on from the old first date, as worked out by the helper. E.g. due
        // dates on the 1st and 15th become the 15th and the next month's 1st; the cast throws if
        // NextDue2 is null.
        case ScheduleFrequency.Semimonthly:           
          {
            //original next due date 2 - set as next
            var originalDueDay2 = (DateTime)schedule.NextDue2;

            //calculate next for next
            returnvalue.NextDue2 = CalculateNextDueDateHelper.ByMonths(schedule.NextDue, schedule.NextDue, 1);

            returnvalue.NextDue = originalDueDay2;
            
            break;
          }
        case ScheduleFrequency.Tridaily:
          {
            // Advances by 21 days, which is three weeks.
            returnvalue.NextDue = CalculateNextDueDateHelper.ByDays(schedule.NextDue, 21);
            break;
          }
        case ScheduleFrequency.Quadweekly:
          {
            returnvalue.NextDue = CalculateNextDueDateHelper.ByDays(schedule.NextDue, 28);
            break;
          }
        case ScheduleFrequency.Monthly:
          {
            // Month steps pass StartDate as the helper's first argument, whereas the semimonthly
            // case passes NextDue there.
            returnvalue.NextDue = CalculateNextDueDateHelper.ByMonths(schedule.StartDate, schedule.NextDue, 1);
            break;
          }
        case ScheduleFrequency.Bimonthly:
          {
            returnvalue.NextDue = CalculateNextDueDateHelper.ByMonths(schedule.StartDate, schedule.NextDue, 2);
            break;
          }
        case ScheduleFrequency.Quarterly:
          {
            returnvalue.NextDue = CalculateNextDueDateHelper.ByMonths(schedule.StartDate, schedule.NextDue, 3);
            break;
          }
        case ScheduleFrequency.Fourthmonthly:
          {
            returnvalue.NextDue = CalculateNextDueDateHelper.ByMonths(schedule.StartDate, schedule.NextDue, 4);
            break;
          }
        case ScheduleFrequency.Semiannually:
          {
            returnvalue.NextDue = CalculateNextDueDateHelper.ByMonths(schedule.StartDate, schedule.NextDue, 6);
            break;
          }
        case ScheduleFrequency.Yearly:
          {
            // Years use their own helper method but follow the same StartDate and NextDue pattern
            // as the month steps.
            returnvalue.NextDue = CalculateNextDueDateHelper.ByYears(schedule.StartDate, schedule.NextDue, 1);
            break;
          }
      }

      return returnvalue;
    }

    #endregion
  }
}
