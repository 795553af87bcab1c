/*
 * Lists the checks for a cash payment event line: account checks on AccountId, a precision check
 * on Amount, a length limit on Description, job checks on JobId and tax code checks reached
 * through TaxTransaction.TaxCodeId. MakePropertyRule builds the property rules and MakeObjectRule
 * builds the whole-line rules, whose lambda still names the field the rule concerns. Only the
 * receivable and payable link-account checks set Severity.Warning. The other entries pass no
 * severity argument.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  /// <summary>
  /// The generic object rules are closed over ISAPICashPaymentEventLineBase, the same type this
  /// container validates.
  /// </summary>
  internal class CashPaymentEventLineValidationOperationContainer : ValidationOperationContainer<ISAPICashPaymentEventLineBase>
  {
    /// <summary>
    /// Entries are grouped by field in this order: account, amount, description, job, then tax
    /// code.
    /// </summary>
    public override IEnumerable<IValidationOperation<ISAPICashPaymentEventLineBase>> ValidationOperations
    {
      get {
        // Every read builds a new array. AccountExistsRule and JobExistsRule come first in their
        // groups and carry their own not-found validation codes, while the other rules here pass
        // none.
        return new IValidationOperation<ISAPICashPaymentEventLineBase>[]
        {
          MakePropertyRule(
            rule: new AccountExistsRule(),
            propertyExpression: @_ => @_.AccountId,
            validationCode: ValidationCodes.AccountDoesNotExist),

          // FinanceLineAmountButNoAccountRule must be executed although AccountId is not input, 
          // so it cannot be a PropertyRule, and must be an ObjectRule.
          MakeObjectRule(
            rule: new FinanceLineAmountButNoAccountRule<ISAPICashPaymentEventLineBase>(),
            propertyExpression: @_ => @_.AccountId),

          MakePropertyRule(
            rule: new FinanceLineNotHeaderAccountRule(),
            propertyExpression: @_ => @_.AccountId),

          MakePropertyRule(
            rule: new FinanceLinePostableAccountRule(),
            propertyExpression: @_ => @_.AccountId),

          MakePropertyRule(
            rule: new FinanceLineReceivableLinkAccountUsedRule(),
            propertyExpression: @_ => @_.AccountId,
            severity: Severity.Warning),

          MakePropertyRule(
            rule: new FinanceLinePayableLinkAccountUsedRule(),
            propertyExpression: @_ => @_.AccountId,
            severity: Severity.Warning),

          MakePropertyRule(
            rule: new AmountPrecisionRule(),
            propertyExpression: @_ => @_.Amount,
            parameter: 2),

          MakePropertyRule(
            rule: new StringMaxLengthRule(),
            propertyExpression: @_ => @_.Description,
            parameter: 1000),

          MakePropertyRule(
            rule: new JobExistsRule(),
            propertyExpression: @_ => @_.JobId,
            validationCode: ValidationCodes.JobDoesNotExist),

          MakePropertyRule(
            rule: new FinanceLineNotHeaderJobRule(),
            propertyExpression: @_ => @_.JobId),

          MakeObjectRule(
            rule: new FinanceLineJobRequiredRule<ISAPICashPaymentEventLineBase>(),
            propertyExpression: @_ => @_.JobId),

          MakeObjectRule(
            rule: new TaxableLinePurchaseTaxCodeTypeRule<ISAPICashPaymentEventLineBase>(),
            propertyExpression: @_ => @_.TaxTransaction.TaxCodeId),

          MakeObjectRule(
            rule: new TaxableLineTaxCodeExistsRule<ISAPICashPaymentEventLineBase>(),
            propertyExpression: @_ => @_.TaxTransaction.TaxCodeId),
        };
      }
    }
  }
}
