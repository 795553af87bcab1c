/*
 * Validates an employee payment template as an aggregate by gathering, into one list, the
 * template's own operations, then those of each line, then those of each allocation. Each line is
 * dispatched through dynamic, so the line's runtime type picks the matching
 * GetValidationOperationForLine overload and, with it, the concrete binder. Allocations are bound
 * directly with the allocation binder. The line and allocation validators that ValidatorMapping
 * creates are not used here; only their binder types are shared.
 */
using System;
using System.Collections.Generic;

using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ValidationFramework.API.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validator;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Encapsulate the validation of <see cref="IEmployeePaymentTemplate"/>s.
    /// </summary>
    public class EmployeePaymentTemplateValidator: AggregateValidator<IEmployeePaymentTemplate>
    {
        /// <inheritdoc/>
        protected override IObjectBinder<IEmployeePaymentTemplate> DefaultBinder
        {
            // Each read of this property returns a new binder.
            get { return new EmployeePaymentTemplateValidationBinder(); }
        }

        /// <summary>
        /// The result is ordered as the template's operations, then the lines in collection order,
        /// then the allocations in the order the dictionary enumerates its Values.
        /// </summary>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(
            IScopedDictionary scopedDictionary, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            // The template's own object-level operations are copied into a new list so that the
            // line and allocation operations can be appended to it.
            var retVal = new List<IBoundValidationOperation>(this.BindObjectValidationOperations(scopedDictionary, employeePaymentTemplate));

            // A null Lines collection is skipped, as is a null allocation dictionary further down;
            // with both null, only the template's own operations are returned.
            if(employeePaymentTemplate.Lines != null)
                foreach(var line in employeePaymentTemplate.Lines)
                {
                    // The dynamic cast moves overload choice to run time. For example, a line
                    // whose runtime type implements IEmployeePaymentTemplateTaxLine goes to the
                    // tax-line overload. A type that implements none of the concrete interfaces
                    // falls to the base overload, which throws. A type that fits two overloads
                    // equally well makes the runtime binder throw.
                    retVal.AddRange(this.GetValidationOperationForLine((dynamic)line));
                }

            if(employeePaymentTemplate.EmployeePaymentTemplateAllocations != null)
                foreach(var employeePaymentTemplateAllocation in employeePaymentTemplate.EmployeePaymentTemplateAllocations.Values)
                {
                    // Each allocation is bound with the allocation binder alone, so this path does
                    // not add the banking-detail operations that
                    // EmployeePaymentTemplateAllocationValidator adds.
                    retVal.AddRange(new EmployeePaymentTemplateAllocationValidationBinder().BindObject(
                        employeePaymentTemplateAllocation));
                }

            return retVal;
        }

        // defaults used when the type of ILinesBase isn't known
        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateLineBase line)
        {
            // Chosen only when no more specific overload fits the runtime type, so a line of any
            // other kind stops the whole binding with an exception.
            throw new InvalidOperationException("Should call GetValidationOperationForLine with a concrete line type");
        }

        // concrete binders
        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateDeductionLine line)
        {
            // Each concrete overload binds the line with a new binder of the matching type.
            return new EmployeePaymentTemplateDeductionLineValidationBinder().BindObject(line);
        }

        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateExpenseLine line)
        {
            return new EmployeePaymentTemplateExpenseLineValidationBinder().BindObject(line);
        }

        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateHourlyWagesLine line)
        {
            return new EmployeePaymentTemplateHourlyWagesLineValidationBinder().BindObject(line);
        }

        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateLine line)
        {
            return new EmployeePaymentTemplateLineValidationBinder().BindObject(line);
        }

        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine line)
        {
            return new EmployeePaymentTemplateSuperannuationDeductionAfterTaxLineValidationBinder().BindObject(line);
        }

        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine line)
        {
            return new EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLineValidationBinder().BindObject(line);
        }

        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateTaxLine line)
        {
            return new EmployeePaymentTemplateTaxLineValidationBinder().BindObject(line);
        }
        /// <summary>
        /// Entitlement lines take the same route as the other concrete kinds; a new overload is
        /// needed here for any further line interface.
        /// </summary>
        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateEntitlementLine line)
        {
            return new EmployeePaymentTemplateEntitlementLineValidationBinder().BindObject(line);
        }
        /// <summary>
        /// Superannuation expense lines are bound the same way, with their own binder.
        /// </summary>
        public IEnumerable<IBoundValidationOperation> GetValidationOperationForLine(IEmployeePaymentTemplateSuperannuationExpenseLine line)
        {
            return new EmployeePaymentTemplateSuperannuationExpenseLineValidationBinder().BindObject(line);
        }
    }
}
