/*
 * Defines the set of validation checks run against a general accounting event line. Each check
 * pairs a rule object with an expression that selects the line field it is reported against. Some
 * checks also carry a validation code, a length limit or a warning severity. The checks are
 * grouped by field: account, description, job, then tax code.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using VALNEVIK.JalviBex.BusinessOperations;
    using VALNEVIK.JalviBex.BusinessLayer.Accounting;
    using VALNEVIK.JalviBex.BusinessLayer.Job;
    using VALNEVIK.JalviBex.BusinessLayer.TaxCode;
    using VALNEVIK.JalviBex.BusinessLayer.TaxCode.ValidationOperations;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.RuleGroups.Filters;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.CorrectiveSuperannuation;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.FinancialYear;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.GeneralAccountingEvent;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Organization;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.PaymentSplit;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.PaymentSplit.DecoratedRules;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.PaymentSplit.MigratedSingleSplitRules;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.PaymentSplit.SharedRules;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Terms;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Timesheet;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Enums;
    using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.ValueObjects;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules.PayRate;
using NumericOperatorT = VALNEVIK.JalviBex.QueryRepository.OperatorT<decimal>;
using StringOperatorT = VALNEVIK.JalviBex.QueryRepository.OperatorT<string>;
    using IntegerOperatorT = VALNEVIK.JalviBex.QueryRepository.OperatorT<int>;

    /// <summary>
    /// Supplies the rule list for IGeneralAccountingEventLine through the ValidationOperations
    /// override. The inherited MakePropertyRule and MakeObjectRule helpers wrap each rule as an
    /// operation.
    /// </summary>
    internal class GeneralAccountingEventLineValidationOperationContainer : ValidationOperationContainer<IGeneralAccountingEventLine>
    {
        /// <summary>
        /// Each read builds a new array, so callers never share or change one stored list. A rule
        /// added to the array below takes effect on the next read without any other registration
        /// here.
        /// </summary>
        public override IEnumerable<IValidationOperation<IGeneralAccountingEventLine>> ValidationOperations
        {
            get
            {
                // Nine entries target AccountId or JobId, one targets Description with a limit of
                // 1000, and the last two target the nested TaxTransaction.TaxCodeId path.
                // AccountExistsRule and JobExistsRule pass their own blank-value validation codes.
                // Only the receivable and payable link-account rules set Severity.Warning; every
                // other entry uses the helpers' default severity.
                return new IValidationOperation<IGeneralAccountingEventLine>[]
                {
                   MakePropertyRule(new AccountExistsRule(), m => m.AccountId, VALNEVIK.Huxley.API.ValidationCodes.AccountCannotBeBlank),

                   MakeObjectRule(new FinanceLineAmountButNoAccountRule<IGeneralAccountingEventLine>(), m => m.AccountId),

                   MakePropertyRule(new FinanceLineNotHeaderAccountRule(), m => m.AccountId),
                   MakePropertyRule(new FinanceLinePostableAccountRule(), m => m.AccountId),
                   MakePropertyRule(new FinanceLineReceivableLinkAccountUsedRule(), m => m.AccountId, severity: VALNEVIK.Huxley.API.Core.Validation.Severity.Warning),
                   MakePropertyRule(new FinanceLinePayableLinkAccountUsedRule(), m => m.AccountId, severity: VALNEVIK.Huxley.API.Core.Validation.Severity.Warning),
                
                   MakePropertyRule(new StringMaxLengthRule(), m => m.Description, 1000),

                
                   MakePropertyRule(new JobExistsRule(), m => m.JobId, VALNEVIK.Huxley.API.ValidationCodes.JobCannotBeBlank),
                   MakePropertyRule(new FinanceLineNotHeaderJobRule(), m => m.JobId),        
                   MakeObjectRule(new FinanceLineJobRequiredRule<IGeneralAccountingEventLine>(), m => m.JobId),
                   
                   MakeObjectRule(new GeneralAccountingEventLineTaxCodeTypeRule(), m => m.TaxTransaction.TaxCodeId),
                   MakeObjectRule(new TaxableLineTaxCodeExistsRule<IGeneralAccountingEventLine>(), m => m.TaxTransaction.TaxCodeId)
                };
            }
        }
    }
}
