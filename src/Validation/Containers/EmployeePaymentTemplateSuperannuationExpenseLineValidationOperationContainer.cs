/*
 * Supplies the validation operations for an employee payment template superannuation expense line,
 * each built by the base container's MakePropertyRule from a rule object and a selector lambda
 * naming the checked property. AccountId gets two checks, each with its own validation code, and
 * Amount gets an upper and a lower bound.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.JalviBex;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Administration;
using VALNEVIK.Huxley.API.Entities.Extensions;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Repository;
using VALNEVIK.Huxley.BusinessLayer.Operations.Validation;
using VALNEVIK.Huxley.BusinessLayer.Resources;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Validation;
using VALNEVIK.Huxley.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Extension;
using ValidationCodes = VALNEVIK.Huxley.API.ValidationCodes;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core;

    internal class EmployeePaymentTemplateSuperannuationExpenseLineValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateSuperannuationExpenseLine>
    {
        #region Properties

        public override IEnumerable<IValidationOperation<IEmployeePaymentTemplateSuperannuationExpenseLine>> ValidationOperations
        {
            get
            {
                // Built anew on each get and holding the whole set with no conditional entries, so
                // adding a check means adding an entry here.
                return new IValidationOperation<IEmployeePaymentTemplateSuperannuationExpenseLine>[]
                {
                    MakePropertyRule(new AccountExistsRule(), _ => _.AccountId, (ValidationCodes)4877, null),
                    MakePropertyRule(new AccountIsPostableRule(), _ => _.AccountId, (ValidationCodes)4876, null),
                    MakePropertyRule(new AmountMaximumValueRule(), _ => _.Amount, new AmountValue(9999999999999.99m), null, null),
                    MakePropertyRule(new AmountMinimumValueRule(), _ => _.Amount, new AmountValue(-9999999999999.99m), null, null),
                    MakePropertyRule(new PayrollCategoryExistsRule(), _ => _.SuperannuationExpensePayrollCategoryId, (ValidationCodes)4847, null),
                };
            }
        }

        #endregion
    }
}
