/*
 * Registers a lazy flag for an employee payment template. On first read it looks up the template's
 * account through the scoped dictionary. If an account is found, it asks
 * BusinessEventQueryRepository.HasDuplicatedTransactionNumber about that account and the
 * template's transaction number.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{

    public class IsDuplicateEmployeePaymentTemplateTransactionNumberInitializationOperation<TEntity> : DatabasePromiseInitializationOperation<BusinessEventQueryRepository, bool>
    {
        public IEmployeePaymentTemplate EmployeePaymentTemplate { get; private set; }

        public IsDuplicateEmployeePaymentTemplateTransactionNumberInitializationOperation(TEntity entity,
                                                                                          Func<string> keyFactory)
            : base(keyFactory)
        {
            // The as cast yields null, without throwing, when the entity is not an
            // IEmployeePaymentTemplate.
            EmployeePaymentTemplate = entity as IEmployeePaymentTemplate;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            var accountId = context.GetAccountIdForEmployeePaymentTemplate(EmployeePaymentTemplate);
            // With no account there is no duplicate check: the flag is false and the transaction
            // number is never read.
            if (!accountId.HasValue)
            {
                return false;
            }

            return Repository.HasDuplicatedTransactionNumber(context.GetExecutionContext(), accountId.Value,
                                                             EmployeePaymentTemplate.TransactionNumber);
        }
    }
}
