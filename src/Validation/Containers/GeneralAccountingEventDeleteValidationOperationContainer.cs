/*
 * Lists the checks applied to an IGeneralAccountingEvent when it is deleted: two rules look at
 * DateOccurred, and two take the whole event through the a => a selector.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    internal class GeneralAccountingEventDeleteValidationOperationContainer : ValidationOperationContainer<IGeneralAccountingEvent>
    {
        public override IEnumerable<IValidationOperation<IGeneralAccountingEvent>> ValidationOperations
        {
            get
            {
                // Every entry except the first, DateBeforeFinancialYearRule, passes Severity.Error
                // explicitly; that first one takes whatever severity MakePropertyRule uses by
                // default.
                return new IValidationOperation<IGeneralAccountingEvent>[]
                       {
                           MakePropertyRule(new DateBeforeFinancialYearRule(), a => a.DateOccurred),
                           MakeObjectRule(new BusinessEventDeleteCanTransactionsBeChangedRule<IGeneralAccountingEvent>(), a => a, severity: Severity.Error),
                           MakeObjectRule(new BusinessEventDeleteEstablishIsFinanciallyDeletableRule<IGeneralAccountingEvent>(), a => a, severity: Severity.Error),
                           MakePropertyRule(new BusinessEventDeleteInLockPeriodRule(), a => a.DateOccurred, severity: Severity.Error),
                       };
            }
        }
    }
}
