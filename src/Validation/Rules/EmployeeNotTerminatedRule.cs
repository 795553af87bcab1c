/*
 * Fails when the given employee id maps to payroll details that carry a termination details id.
 * Every case lacking the information passes: an automatic zero pay run, a null id, no details
 * dictionary in the context, or an id absent from it.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmployeeNotTerminatedRule : PropertyRule<int?>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.EmployeeTerminated;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, int? employeeId)
        {
            // Zero pay runs that are sent automatically skip the check entirely.
            if (context.IsAutoSendingZeroPayRun())
            {
                return true;
            }

            if (!employeeId.HasValue)
            {
                return true;
            }
            IDictionary<int, IEmployeePayrollDetailValidationProjection> projection = context.GetEmployeePayrollDetailsByEmployeeId<IEmployeePayrollDetailValidationProjection>();
            if (projection == null)
            {
                return true;
            }

            // The id is checked with ContainsKey before the indexer, so an unknown employee passes
            // instead of raising a lookup error.
            if (!projection.ContainsKey(employeeId.Value))
            {
                return true;
            }
            
            // Any termination details id, whatever its value, counts as terminated.
            return !projection[employeeId.Value].TerminationDetailsId.HasValue;
        }
    }
}
