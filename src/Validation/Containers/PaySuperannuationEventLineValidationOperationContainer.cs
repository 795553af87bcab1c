/*
 * Declares the validation operations run against a single superannuation payment event line, as a
 * fixed list of rule objects paired with the value each rule reads from the line. Property rules
 * receive a value taken directly from the line, while object rules receive an identifier (the
 * payment event id, fund id or payment event line id) and look up further data from it. Many
 * object rules also receive an extra argument and a validation code that identifies the failure.
 * The base container consumes the list through the overridden property.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    /// <summary>
    /// Specialises the generic container for IPaySuperannuationEventLine. Its only member supplies
    /// the rule list, and the rest of the behaviour comes from the base class and its
    /// MakePropertyRule and MakeObjectRule helpers.
    /// </summary>
    public class PaySuperannuationEventLineValidationOperationContainer : ValidationOperationContainer<IPaySuperannuationEventLine>
    {
        /// <summary>
        /// Exposes the rules as IValidationOperation instances, so callers can enumerate them
        /// without knowing which helper built each one or whether it carries its own validation
        /// code.
        /// </summary>
        public override IEnumerable<IValidationOperation<IPaySuperannuationEventLine>> ValidationOperations
        {
            // Each read of the property builds a new array with new rule instances. Enumerating it
            // twice therefore gives two separate sets of rule objects, and no rule state carries
            // over between reads.
            get
            {
                // Rules are listed in groups: account, payment event and fund checks first, then a
                // non-zero amount check, then presence checks on employee details, then format and
                // length limits on those details. The payment event checks and the employee-exists
                // check select EmployeePaymentEventId, but every employee detail rule selects
                // EmployeePaymentEventLineId. Some calls pass no validation code. The extra
                // argument in the third position (40, 13, 240, 4 or a pattern) is passed to that
                // rule with the selected id. The post code pattern accepts only one to four
                // digits, so "2000" passes, while "20000", "20a0" and an empty string fail. The
                // tax file number pattern accepts one to ten digits and nothing else.
                return new IValidationOperation<IPaySuperannuationEventLine>[]
                {
                    MakePropertyRule(new AccountExistsRule(), _ => _.AccountId, ValidationCodes.IPaySuperannuationEventLineAccountNotExist),

                    MakeObjectRule(new EmployeePaymentEventLineMustExistRule(), _ => _.EmployeePaymentEventId),
                    MakeObjectRule(new EmployeePaymentEventLinePayrollCategoryMustBeSuperRule(), _ => _.EmployeePaymentEventId),

                    MakeObjectRule(new PaySuperEventLineEmployeeMustExistRule(), _ => _.EmployeePaymentEventId, ValidationCodes.ExportSuperannuationEventsEmployeeMustExist),

                    MakePropertyRule(new ValueNotDefaultRule<int>(), _ => _.SuperannuationFundId, ValidationCodes.ExportSuperannuationEventsFundMustNotBeSelfManaged),
                    MakeObjectRule(new SuperFundLinkedToLiveSuperRule(), _ => _.SuperannuationFundId, ValidationCodes.TfaSuperannuationFundMustBeLiveSuperFund),

                    MakePropertyRule(new DecimalIsNotZeroRule(), _ => _.Amount.Value),

                    // Validations for Employee's personal details.
                    MakeObjectRule(new PaySuperEventLineEmployeeHasLastNameRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveLastName),
                    MakeObjectRule(new PaySuperEventLineEmployeeHasFirstNameRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveFirstName),
                    MakeObjectRule(new PaySuperEventLineEmployeeHasStreetAddressRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveStreetAddress),
                    MakeObjectRule(new PaySuperEventLineEmployeeHasSuburbRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveSuburb),
                    MakeObjectRule(new PaySuperEventLineEmployeeHasPostCodeRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeMustHavePostCode),
                    MakeObjectRule(new PaySuperEventLineEmployeeHasStateRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveState),
                    MakeObjectRule(new PaySuperEventLineEmployeeHasCountryRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveCountry),
                    MakeObjectRule(new PaySuperEventLineEmployeeHasPhoneNumberRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeMustHavePhoneNumber),
                    MakeObjectRule(new PaySuperEventLineEmployeeHasDateOfBirthRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveDateOfBirth),

                    // Validations for Employee's personal details based on TFA Employee restrictions
                    MakeObjectRule(new PaySuperEventLineEmployeeLastNameMaxLengthRule(), _ => _.EmployeePaymentEventLineId, 40, ValidationCodes.ExportSuperannuationEventsEmployeeLastNameMustNotBeLongerThanForty),
                    MakeObjectRule(new PaySuperEventLineEmployeeFirstNameMaxLengthRule(), _ => _.EmployeePaymentEventLineId, 40, ValidationCodes.ExportSuperannuationEventsEmployeeFirstNameMustNotBeLongerThanForty),
                    MakeObjectRule(new PaySuperEventLineEmployeeIsTooYoungRule(), _ => _.EmployeePaymentEventLineId, 13, ValidationCodes.ExportSuperannuationEventsEmployeeIsTooYoung),
                    MakeObjectRule(new PaySuperEventLineEmployeeAddressRequiredRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeStreetAddressMustNotBeBlank),
                    MakeObjectRule(new PaySuperEventLineEmployeeSuburbMaxLengthRule(), _ => _.EmployeePaymentEventLineId, 240, ValidationCodes.ExportSuperannuationEventsEmployeeSuburbMustNotBeLongerThanTwoHundredAndForty),
                    MakeObjectRule(new PaySuperEventLineEmployeePostCodeMustBeValidRule(), _ => _.EmployeePaymentEventLineId, @"^\d{1,4}$", ValidationCodes.ExportSuperannuationEventsEmployeePostCodeMustBeValid),
                    MakeObjectRule(new PaySuperEventLineEmployeeStateMustBeValidRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeStateMustBeValid),
                    MakeObjectRule(new PaySuperEventLineEmployeeCountryMustMatchRule(), _ => _.EmployeePaymentEventLineId, ValidationCodes.ExportSuperannuationEventsEmployeeCountryMustMatch),
                    MakeObjectRule(new PaySuperEventLineEmployeeEmailMaxLengthRule(), _ => _.EmployeePaymentEventLineId, 240, ValidationCodes.ExportSuperannuationEventsEmployeeEmailMustNotBeLongerThanTwoHundredAndForty),
                    MakeObjectRule(new PaySuperEventLineEmployeeEmailMinLengthRule(), _ => _.EmployeePaymentEventLineId, 4, ValidationCodes.ExportSuperannuationEventsEmployeeEmailMustNotBeShorterThanFour),

                    MakeObjectRule(new PaySuperEventLineEmployeePhoneNumberMaxLengthRule(), _ => _.EmployeePaymentEventLineId, 240, ValidationCodes.ExportSuperannuationEventsEmployeePhoneNumberMustNotBeLongerThanTwoHundredAndForty),
                    MakeObjectRule(new PaySuperEventLineEmployeePhoneNumberMinLengthRule(), _ => _.EmployeePaymentEventLineId, 4, ValidationCodes.ExportSuperannuationEventsEmployeePhoneNumberMustNotBeShorterThanFour),
                    MakeObjectRule(new PaySuperEventLineEmployeeTaxFileNumberRegularExpressionRule(), _ => _.EmployeePaymentEventLineId, @"^\d{1,10}$", ValidationCodes.ExportSuperannuationEventsEmployeeTaxFileNumberMustBeTenDigits),
                    MakeObjectRule(new PaySuperEventLineEmployeeCardIdentifierMaxLengthRule(), _ => _.EmployeePaymentEventLineId, 240, ValidationCodes.ExportSuperannuationEventsEmployeeCardIndentifierMustNotBeLongerThanTwoHundredAndForty)
                };
            }
        }
    }
}
