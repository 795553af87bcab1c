/*
 * Builds the set of validation operations applied to a cash receipt event line. Each entry pairs a
 * rule with the member it reports against: the amount, account, job, tax code or description.
 * Property rules take extra arguments such as a precision of 2, a length limit of 1000 or a
 * validation code. Object rules are built with the line type as their generic argument.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    using System.Collections.Generic;

    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.Services.API.Events;

    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;

    internal class CashReceiptEventLineValidationOperationContainer : ValidationOperationContainer<ISAPICashReceiptEventLineBase>
    {
        /// <summary>
        /// Only the receivable and payable link-account rules pass Warning severity. Every other
        /// entry leaves severity to the factory method's default.
        /// </summary>
        public override IEnumerable<IValidationOperation<ISAPICashReceiptEventLineBase>> ValidationOperations
        {
            get
            {
                // A new array is built on each read of the property, so callers do not share one
                // instance.
                return new IValidationOperation<ISAPICashReceiptEventLineBase>[]
                {
                    MakePropertyRule(new AmountPrecisionRule(), l => l.Amount, 2),

                    MakePropertyRule(new AccountExistsRule(), l => l.AccountId, ValidationCodes.ServiceSalesSelectIncomeAccount),
                    
                    MakeObjectRule(new FinanceLineAmountButNoAccountRule<ISAPICashReceiptEventLineBase>(), l => l.AccountId),
                    MakePropertyRule(new FinanceLineNotHeaderAccountRule(), l => l.AccountId),
                    MakePropertyRule(new FinanceLinePostableAccountRule(), l => l.AccountId),
                    MakePropertyRule(new FinanceLineReceivableLinkAccountUsedRule(), l => l.AccountId, severity: Huxley.API.Core.Validation.Severity.Warning),
                    MakePropertyRule(new FinanceLinePayableLinkAccountUsedRule(), l => l.AccountId, severity: Huxley.API.Core.Validation.Severity.Warning),
                    MakePropertyRule(new FinanceLineNotHeaderJobRule(), l => l.JobId),
                    MakeObjectRule(new FinanceLineJobRequiredRule<ISAPICashReceiptEventLineBase>(), l => l.JobId),

                    MakeObjectRule(new TaxableLineTaxCodeExistsRule<ISAPICashReceiptEventLineBase>(), l => l.TaxTransaction.TaxCodeId),

                    MakePropertyRule(new StringMaxLengthRule(), l => l.Description, 1000),

                    MakePropertyRule(new JobExistsRule(), l => l.JobId, ValidationCodes.ServiceSalesTransactionInvalidJob),

                    MakeObjectRule(new TaxableLineValidationTaxCodeTypeRule<ISAPICashReceiptEventLineBase>(), l => l.TaxTransaction.TaxCodeId),
                };
            }
        }
    }
}
