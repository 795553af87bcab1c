/*
 * Lists the validation operations for a pay run filter. Each entry pairs a rule with a selector
 * for one filter property, plus a validation code or pattern where one is given, and the getter
 * hands the array back as the container's operations. A new array and new rule instances are built
 * every time the property is read.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Framework;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public class PayRunFilterValidationOperationContainer : ValidationOperationContainer<IPayRunFilter>
    {
        public override IEnumerable<IValidationOperation<IPayRunFilter>> ValidationOperations
        {
            get
            {
                // The pattern allows zero to ten uppercase letters A to Z. An empty string passes,
                // as does "ABC", while "abc" or an eleven-letter value fails.
                var operations = new IValidationOperation<IPayRunFilter>[]
                {
                    MakePropertyRule(new EmployeeExistsRule(), _ => _.EmployeeId, ValidationCodes.CardDoesNotExist),
                    MakePropertyRule(new CardIsActiveRule(), _ => _.EmployeeId, ValidationCodes.CardNotActive),
                    MakePropertyRule(new EmployeeNotTerminatedRule(), _ => _.EmployeeId, ValidationCodes.EmployeeTerminated),
                    MakePropertyRule(new RegularExpressionMatchRule(), _ => _.Identifiers, @"^([A-Z]{0,10})$"),
                    MakePropertyRule(new EmploymentClassificationsExistRule(), _ => _.EmploymentClassificationIds),
                    MakePropertyRule(new CustomListValuesExistRule(), _ => _.CustomList1ValueIds),
                    MakePropertyRule(new CustomListValuesExistRule(), _ => _.CustomList2ValueIds),
                    MakePropertyRule(new CustomListValuesExistRule(), _ => _.CustomList3ValueIds)
                };

                return operations;
            }
        }
    }
}
