/*
 * Gives the two rules checked before rolling back a financial year. Both read the container's
 * CurrentYear, so they check the same year value.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public class RollbackFinancialYearValidationOperationContainer : ValidationOperationContainer<IRollbackFinancialYearContainer>
    {
        public override IEnumerable<IValidationOperation<IRollbackFinancialYearContainer>> ValidationOperations
        {
            // Neither MakePropertyRule call passes a validation code, and a new array is built on
            // each read of the property.
            get { return new IValidationOperation<IRollbackFinancialYearContainer>[]
            {
		        MakePropertyRule(new FinancialYearNeverClosedRule(), _ => _.CurrentYear),
                MakePropertyRule(new FinancialYearNotRolledBackRule(), _ => _.CurrentYear)

            };
            }

        }
    }
}
