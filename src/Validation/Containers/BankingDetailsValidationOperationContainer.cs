/*
 * Declares the validation checks for banking details. Each entry pairs a rule object with a lambda
 * that picks one IBankingDetails property and, where needed, a pattern, a length limit or a
 * validation code. The base container's MakePropertyRule helper builds each entry, and the
 * ValidationOperations property returns them all together as one array. Most fields get two
 * checks, a regular-expression character check and a maximum length. The bank number gets only a
 * format check with its own validation code, and the financial institution name gets only a length
 * check.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
  /// <summary>
  /// IBankingDetails is the type argument, so each property lambda below is checked against that
  /// interface's members at compile time.
  /// </summary>
  internal class BankingDetailsValidationOperationContainer : ValidationOperationContainer<IBankingDetails>
  {
    public override IEnumerable<IValidationOperation<IBankingDetails>> ValidationOperations
    {
      // The bank number pattern accepts exactly three digits, a hyphen and three digits, such as
      // 123-456. The other patterns end in *, so they also match an empty string, and the length
      // limits of 20, 9, 32, 18 and 80 characters are the only upper bound.
      get {
        // Every read of the property builds a new array with new rule instances, so no rule object
        // is shared between callers. AccountName gets three checks here: characters, a
        // 32-character limit and an upper-case rule.
        return
          new IValidationOperation<IBankingDetails>[]
          {
            #region Bank Number
            MakePropertyRule(
              new RegularExpressionMatchRule(),
              obj => obj.BankNumber,
              "^(\\d{3}-\\d{3})$",
              ValidationCodes.BankNumberFormatIncorrect
            ),
            #endregion

            #region Account Number
            MakePropertyRule(
              new StringMaxLengthRule(),
              obj => obj.AccountNumber, 20
              ),

            MakePropertyRule(
              rule: new RegularExpressionMatchRule(),
              propertyExpression: obj => obj.AccountNumber,
              parameter: "^([A-Z0-9\\s]*)$"
            ),
            #endregion

            #region ABA Account Number
            MakePropertyRule(
              new RegularExpressionMatchRule(),
              obj => obj.ABAAccountNumber,
              "^([\\d\\s]*)$"
            ),

            MakePropertyRule(
              new StringMaxLengthRule(),
              obj => obj.ABAAccountNumber, 9
            ),
            #endregion

            #region Account Name

            MakePropertyRule(
              rule: new RegularExpressionMatchRule(),
              propertyExpression: obj => obj.AccountName,
              parameter: "^([A-Z0-9-/&*.\\s]*)$"
            ),

            MakePropertyRule(
              new StringMaxLengthRule(),
              obj => obj.AccountName,
              32
            ),
            #endregion

            #region Detail line 1

            MakePropertyRule(
              rule: new RegularExpressionMatchRule(),
              propertyExpression: obj => obj.Detail1,
              parameter: "^([A-Z0-9-/&*.\\s]*)$"
            ),

            MakePropertyRule(
              new StringMaxLengthRule(),
              obj => obj.Detail1, 18
            ),
            #endregion

            #region Detail line 2

            MakePropertyRule(
              rule: new RegularExpressionMatchRule(),
              propertyExpression: obj => obj.Detail2,
              parameter: "^([A-Z0-9-/&*.\\s]*)$"
            ),

            MakePropertyRule(
              new StringMaxLengthRule(),
              obj => obj.Detail2, 18
            ),
            #endregion

            #region Detail line 3

            MakePropertyRule(
              rule: new RegularExpressionMatchRule(),
              propertyExpression: obj => obj.Detail3,
              parameter: "^([A-Z0-9-/&*.\\s]*)$"
            ),

            MakePropertyRule(
              new StringMaxLengthRule(),
              obj => obj.Detail3, 18
            ),
            #endregion

            MakePropertyRule(
              new StringUpperCaseRule(),
              obj => obj.AccountName
            ),

            MakePropertyRule(
              new StringMaxLengthRule(),
              obj => obj.FinancialInstitutionName,
              80
            ),
          };
      }
    }
  }
}
