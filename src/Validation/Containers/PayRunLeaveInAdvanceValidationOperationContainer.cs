/*
 * Lists the bounds that apply to the two decimal periods of a pay run leave-in-advance entry. Each
 * entry pairs a rule with one property and its limit, and the array is built fresh on every read.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Framework;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public class PayRunLeaveInAdvanceValidationOperationContainer : ValidationOperationContainer<IPayRunLeaveInAdvance>
    {
        public override IEnumerable<IValidationOperation<IPayRunLeaveInAdvance>> ValidationOperations
        {
            get
            {
                // StandardPayPeriod gets a minimum of zero, a maximum of one and the precision
                // argument 3. LeaveInAdvancePeriod gets only the zero minimum and the same
                // precision argument, so only StandardPayPeriod is capped at one.
                var validationOperations = new IValidationOperation<IPayRunLeaveInAdvance>[]
                {
                    MakePropertyRule(new DecimalMinimumValueRule(), _ => _.StandardPayPeriod, decimal.Zero),
                    MakePropertyRule(new DecimalMaximumValueRule(), _ => _.StandardPayPeriod, decimal.One),
                    MakePropertyRule(new DecimalPrecisionRule(), _ => _.StandardPayPeriod, 3),
                    MakePropertyRule(new DecimalMinimumValueRule(), _ => _.LeaveInAdvancePeriod, decimal.Zero),
                    MakePropertyRule(new DecimalPrecisionRule(), _ => _.LeaveInAdvancePeriod, 3),
                };

                return validationOperations;
            }
        }
    }
}
