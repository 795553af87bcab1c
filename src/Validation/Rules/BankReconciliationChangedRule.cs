/*
 * Blocks changes to an existing general accounting event once any journal line it produced has
 * been reconciled. New events pass at once. For an existing general accounting event, the rule
 * reads the journal transactions held in the context under ScopedValues.JournalTransactions and
 * keeps those whose BusinessEventId matches the event's Id. It fails with an error if any of their
 * lines carries a reconciled date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class BankReconciliationChangedRule<TEntity> : ObjectRule<TEntity>
        where TEntity : class, IBusinessEventBase
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.BankReconciliationChangedError;
        public override Severity Severity => Severity.Error;

        public override bool Evaluate(IScopedDictionary context, TEntity businessEventBase)
        {
            // A new event has no stored journal transactions yet, so nothing reconciled can be
            // affected.
            if (businessEventBase.IsNew)
            {
                return true;
            }

            // When a voucher is created we create journal transactions, all voucher transactions have the
            // businesseventId set to the GAEvent, so don't check reconciled state where voucher is a GA event
            if (businessEventBase is IGeneralAccountingEvent)
            {
                var journalTransactions = context.GetScopedValue<ScopedValues, IEnumerable<IJournalTransaction>>(ScopedValues.JournalTransactions).Where(a => a.BusinessEventId == businessEventBase.Id).ToList();

                if (journalTransactions.Count > 0)
                {
                    // A single reconciled line anywhere is enough to fail: two transactions of
                    // three lines each fail if one line has a ReconciledDate.
                    if (journalTransactions.Any(a => a.JournalLines.Any(x => x.ReconciledDate.HasValue)))
                    {
                        return false;
                    }
                }
                return true;
            }

            throw new NotImplementedException("Haven't implemented Update in this code path");
        }
    }
}
