/*
 * Supplies the validation operations for an employee payment template entitlement line, pairing
 * rule objects with lambdas that pick the member each rule applies to. The base container's
 * helpers MakeObjectRule and MakePropertyRule turn each rule and selector into an operation, and
 * the overriding property hands back the resulting set.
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

    /// <summary>
    /// Holds no state: all behaviour sits in the overridden property, so whatever reads
    /// ValidationOperations through the base type decides when the operations run.
    /// </summary>
    internal class EmployeePaymentTemplateEntitlementLineValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateEntitlementLine>
    {
        #region Properties

        public override IEnumerable<IValidationOperation<IEmployeePaymentTemplateEntitlementLine>> ValidationOperations
        {
            get
            {
                // A fresh array is built on every read of the property, so callers never share one
                // instance; the two date rules are each listed twice, once with the StartDate
                // selector and once with EndDate.
                return new IValidationOperation<IEmployeePaymentTemplateEntitlementLine>[]
                {
                    MakeObjectRule(new EndDateWithoutStartDateRule<IEmployeePaymentTemplateEntitlementLine>(), _ => _.StartDate),
                    MakeObjectRule(new EndDateBeforeStartDateRule<IEmployeePaymentTemplateEntitlementLine>(), _ => _.StartDate),
                    MakeObjectRule(new EndDateWithoutStartDateRule<IEmployeePaymentTemplateEntitlementLine>(), _ => _.EndDate),
                    MakeObjectRule(new EndDateBeforeStartDateRule<IEmployeePaymentTemplateEntitlementLine>(), _ => _.EndDate),
                    MakePropertyRule(new DecimalMinimumValueRule(), _ => _.Hours, -9999999999999.999m, null, null),
                    MakePropertyRule(new DecimalMaximumValueRule(), _ => _.Hours, 9999999999999.999m, null, null),
                    MakePropertyRule(new PayrollCategoryExistsRule(), _ => _.EntitlementPayrollCategoryId, (ValidationCodes)4850, null),
                };
            }
        }

        #endregion
    }
}
