using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Raises a confirmation, not an error, when a template's transaction number duplicates an
    /// existing one.
    /// </summary>
    public class DuplicateTransactionNumberRule<TEntity> : DatabaseRule<TEntity>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.DuplicateTransactionNumbers;

        public override Severity Severity => Severity.Confirm;

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TEntity instance)
        {
            // Right now it only gets initialized for one entity type, because the operation it uses doesn't support others.
            // Trying to get things to compile generically would result in a mess because we don't have a better interface
            // for all transaction number enabled entities.
            if (!(instance is IEmployeePaymentTemplate template))
            {
                yield break;
            }

            // The duplicate check runs during initialization and stores its result under the key
            // built from payment method and transaction number, which Evaluate reads later.
            yield return new IsDuplicateEmployeePaymentTemplateTransactionNumberInitializationOperation<TEntity>(instance, () => this.SetKey(template.PaymentMethod, template.TransactionNumber));
        }

        public override bool Evaluate(IScopedDictionary context, TEntity entity)
        {
            if (!(entity is IEmployeePaymentTemplate template)) return true;

            // Every check is skipped unless the company preference asks for duplicate cheque
            // warnings.
            var companyPreferences = context.GetCompanyPreferences<ICompanyPreferencesValidationProjection>();

            bool warnDuplicateCheque = companyPreferences.WarnDuplicateCheque;

            if (!warnDuplicateCheque)
                return true;

            var accountId = context.GetAccountIdForEmployeePaymentTemplate(template);
            // Templates with no resolvable account, or with an empty transaction number, pass
            // without a lookup.
            if (!accountId.HasValue)
                return true;

            if (string.IsNullOrEmpty(template.TransactionNumber))
                return true;

            // If initialization stored no value under the key, the default false makes the rule
            // pass.
            bool duplicate = context.GetScopedValue(Key, false);

            return !duplicate;
        }
    }
}
