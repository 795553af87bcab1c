/*
 * Gives the layer's validation codes their own enum, with each member set to the number of the
 * platform code of the same name. Casting a value between the two enums therefore keeps its
 * number.
 */
using Codes = VALNEVIK.Huxley.API.ValidationCodes;

namespace VALNEVIK.JalviBex.BusinessLayer.Resources
{
    /// <summary>
    /// This layer's own names for validation codes; each has the number of the platform code of
    /// the same name.
    /// </summary>
    public static class Reference
    {
        /// <summary>
        /// Each member's value comes from the Codes alias, so the platform codes must be
        /// compile-time constants; if a platform code is renumbered, the member here follows it.
        /// </summary>
        public enum ValidationCodes
        {
            /// <summary>
            /// The members are listed alphabetically, but the order has no effect on their values
            /// because each one is set explicitly.
            /// </summary>
            AccountMustBePostable = Codes.AccountMustBePostable,
            CustomerHasSales = Codes.CustomerHasSales,
            DatetimeInvalid = Codes.DatetimeInvalid,
            DecimalValueCannotBeZero = Codes.DecimalValueCannotBeZero,
            EmployeePaymentEventTotalPercentageInvalid = Codes.EmployeePaymentEventTotalPercentageInvalid,
            EmployeePaymentTemplateElectronicPaymentMustHaveOneEAllocation = Codes.EmployeePaymentTemplateElectronicPaymentMustHaveOneEAllocation,
            EmployeePaymentTemplateMustHaveOneLine = Codes.EmployeePaymentTemplateMustHaveOneLine,
            EmployeePaymentTemplateTotalPercentageInvalid = Codes.EmployeePaymentTemplateTotalPercentageInvalid,
            EmployeePaymentTemplateTransactionWithoutJobAssigned = Codes.EmployeePaymentTemplateTransactionWithoutJobAssigned,
            EndDateOnOrAfterStartDate = Codes.EndDateOnOrAfterStartDate,
            EndDateRequiredWhenStartDateProvided = Codes.EndDateRequiredWhenStartDateProvided,
            EventDateBeforeConversionMonth = Codes.EventDateBeforeConversionMonth,
            EventDateInALockedPeriod = Codes.EventDateInALockedPeriod,
            EventDateIs13PeriodChanged = Codes.EventDateIs13PeriodChanged,
            EventDateIsNotInConversionPeriod = Codes.EventDateIsNotInConversionPeriod,
            MaximumPercentageAmount = Codes.MaximumPercentageAmount,
            StringMustBeAtLeastMinLengthCharacters = Codes.StringMustBeAtLeastMinLengthCharacters,
            ValueCannotBeGreaterThanMaximumValue = Codes.ValueCannotBeGreaterThanMaximumValue,
            ValueCannotBeLessThanMinimumValue = Codes.ValueCannotBeLessThanMinimumValue,
        }
    }
}
