/*
 * Validates an employee payment template allocation as an aggregate, joining the operations bound
 * for the allocation itself with those bound for its banking details when it has any.
 */
using System.Collections.Generic;

using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ValidationFramework.API.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Encapsulate the validation of <see cref="IEmployeePaymentTemplateAllocation"/>s.
    /// </summary>
    public class EmployeePaymentTemplateAllocationValidator: AggregateValidator<IEmployeePaymentTemplateAllocation>
    {
        /// <inheritdoc/>
        protected override IObjectBinder<IEmployeePaymentTemplateAllocation> DefaultBinder
        {
            // Each read of this property returns a new binder.
            get { return new EmployeePaymentTemplateAllocationValidationBinder(); }
        }

        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(
            IScopedDictionary scopedDictionary, IEmployeePaymentTemplateAllocation aggregate)
        {
            // Starts from the allocation's own object-level operations, copied into a new list so
            // that the banking-detail operations can be appended to it.
            var retVal = new List<IBoundValidationOperation>(this.BindObjectValidationOperations(scopedDictionary, aggregate));
 
            // Banking details are bound only when present; the allocation's own rule reports them
            // missing.
            if (aggregate.BankingDetails != null)
            {
                // The banking details go through a separate container binder, and a new one is
                // built on each call.
                retVal.AddRange(new BankingDetailsValidationOperationContainerValidationBinder().BindObject(aggregate.BankingDetails));
            }

            // When the banking details are null, the list holds only the allocation's own
            // operations.
            return retVal;
        }
    }
}
