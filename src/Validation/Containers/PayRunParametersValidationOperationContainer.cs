/*
 * Gathers the checks for pay run parameters. Ten date rules apply to the payment date, then the
 * pay period start and the pay period end each get an invalid-date check and a period ordering
 * check. Each entry pairs a rule with a property selector, and the getter returns a new array
 * every time it is read.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Framework;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public class PayRunParametersValidationOperationContainer : ValidationOperationContainer<IPayRunParameters>
    {
        public override IEnumerable<IValidationOperation<IPayRunParameters>> ValidationOperations
        {
            get
            {
                // PayPeriodEndAfterStartRule is added twice through MakeObjectRule, not
                // MakePropertyRule: once selecting PayPeriodStart and once selecting PayPeriodEnd.
                // DateTimeInvalidRule is added once for each of those dates through
                // MakePropertyRule. Entries sit in the array in the order listed, with the payment
                // date first.
                var validationOperations = new IValidationOperation<IPayRunParameters>[]
                {
                    MakePropertyRule(new DateTimeInvalidRule(), _ => _.PaymentDate),
                    MakePropertyRule(new DateInLockPeriodRule(), _ => _.PaymentDate),
                    MakePropertyRule(new DateInFutureAndInNextPayrollYearRule(), _ => _.PaymentDate),
                    MakePropertyRule(new DateInFutureRule(), _ => _.PaymentDate),
                    MakePropertyRule(new DateInPastAndInCurrentFinancialYearRule(), _ => _.PaymentDate),
                    MakePropertyRule(new DateInNextPayrollYearRule(), _ => _.PaymentDate),
                    MakePropertyRule(new DateBeforeFinancialYearRule(), _ => _.PaymentDate),
                    MakePropertyRule(new DateBeforePreviousFinancialYearRule(), _ => _.PaymentDate),
                    MakePropertyRule(new DateNotInCurrentPayrollYearRule(), _ => _.PaymentDate),
                    MakePropertyRule(new DateBeforeConversionMonthRule(), _ => _.PaymentDate),

                    MakePropertyRule(new DateTimeInvalidRule(), _ => _.PayPeriodStart),
                    MakeObjectRule(new PayPeriodEndAfterStartRule(), _ => _.PayPeriodStart),

                    MakePropertyRule(new DateTimeInvalidRule(), _ => _.PayPeriodEnd),
                    MakeObjectRule(new PayPeriodEndAfterStartRule(), _ => _.PayPeriodEnd),
                };

                return validationOperations;
            }
        }
    }
}
