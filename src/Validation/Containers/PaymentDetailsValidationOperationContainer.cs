namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    using System.Collections.Generic;

    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.API.ValueObjects;

    /// <summary>
    /// Validation for an <see cref="IPaymentDetails"/>.
    /// </summary>
    internal class PaymentDetailsValidationOperationContainer : ValidationOperationContainer<IPaymentDetails>
    {
        /// <summary>
        /// Gets the validation operations.
        /// Validation operations will be inserted in order.
        /// </summary>
        public override IEnumerable<IValidationOperation<IPaymentDetails>> ValidationOperations => new IValidationOperation<IPaymentDetails>[]
                                                                                                       {
                                                                                                           MakePropertyRule(new ForeignKeyRequiredRule(), _ => _.PaymentMethodId),
                                                                                                           MakePropertyRule(new StringMaxLengthRule(), _ => _.Notes, 255),
                                                                                                           MakePropertyRule(new PaymentMethodIdIsValidRule(), _ => _.PaymentMethodId),
                                                                                                           MakePropertyRule(
                                                                                                               new StringMaxLengthRule(),
                                                                                                               _ => ((ICardPaymentDetails)_).CardNumber,
                                                                                                               4),
                                                                                                           MakePropertyRule(
                                                                                                               new StringMaxLengthRule(),
                                                                                                               _ => ((ICardPaymentDetails)_).CardName,
                                                                                                               50),
                                                                                                           MakePropertyRule(
                                                                                                               new StringMaxLengthRule(),
                                                                                                               _ => ((ICardPaymentDetails)_).AuthorisationCode,
                                                                                                               255),
                                                                                                           MakePropertyRule(
                                                                                                               new RegularExpressionMatchByRegionRule(),
                                                                                                               _ => ((IBankPaymentDetails)_).BankNumber,
                                                                                                               "^(\\d{3}-\\d{3})$",
                                                                                                               "^(\\d{2}-\\d{4})$"),
                                                                                                           MakePropertyRule(
                                                                                                               new RegularExpressionMatchByRegionRule(),
                                                                                                               _ => ((IBankPaymentDetails)_).AccountNumber,
                                                                                                               "^([0-9 ]{0,9})$",
                                                                                                               "^(\\d{7}-\\d{2,3})$"),
                                                                                                           MakePropertyRule(
                                                                                                               new StringMaxLengthRule(),
                                                                                                               _ => ((IBankPaymentDetails)_).ChequeNumber,
                                                                                                               25),
                                                                                                           MakePropertyRule(
                                                                                                               new RegularExpressionMatchRule(),
                                                                                                               _ => ((IBankPaymentDetails)_).AccountName,
                                                                                                               "^([A-Z0-9-/&*.\\s]*)$"),
                                                                                                           MakePropertyRule(
                                                                                                               new StringMaxLengthByRegionRule(),
                                                                                                               _ => ((IBankPaymentDetails)_).AccountName,
                                                                                                               32,
                                                                                                               20),
                                                                                                           MakePropertyRule(new StringUpperCaseRule(), _ => ((IBankPaymentDetails)_).AccountName)
                                                                                                       };
    }
}
