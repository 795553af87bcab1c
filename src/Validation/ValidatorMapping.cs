/*
 * Maps entity interface types to factories that build their validators, filling the table once in
 * the static constructor. GetValidator first tries an exact lookup when given an interface, then
 * walks the type's direct interfaces and takes the first one with a registered factory. If nothing
 * matches, it throws. Each successful call invokes a factory, and every factory except the null
 * one builds a new validator instance.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities;

using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation
{
    public static class ValidatorMapping
    {
        /// <summary>
        /// The table is written only in the static constructor and only read afterwards. Its values
        /// are factories rather than instances, so callers never share a validator object.
        /// </summary>
        private static readonly IDictionary<Type,  Func<IValidator>> Mapping = new Dictionary<Type, Func<IValidator>>();

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each interface may be registered once; a
        /// duplicate would make the type initializer fail on first use.
        /// </summary>
        static ValidatorMapping()
        {
            Mapping.Add(typeof(IBankingDetails), () => new BankingDetailsValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplateAllocation), () => new EmployeePaymentTemplateAllocationValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplateDeductionLine), () => new EmployeePaymentTemplateDeductionLineValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplateEntitlementLine), () => new EmployeePaymentTemplateEntitlementLineValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplateExpenseLine), () => new EmployeePaymentTemplateExpenseLineValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplateHourlyWagesLine), () => new EmployeePaymentTemplateHourlyWagesLineValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplateLine), () => new EmployeePaymentTemplateLineValidator());
            // The delegate itself is non-null, so both lookup paths invoke it and return null for
            // this interface.
            Mapping.Add(typeof(IEmployeePaymentTemplateLineBase), () => null);   // we don't have a way to resolve this, so can't implement it.
            Mapping.Add(typeof(IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine), () => new EmployeePaymentTemplateSuperannuationDeductionAfterTaxLineValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine), () => new EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLineValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplateSuperannuationExpenseLine), () => new EmployeePaymentTemplateSuperannuationExpenseLineValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplateTaxLine), () => new EmployeePaymentTemplateTaxLineValidator());
            Mapping.Add(typeof(IEmployeePaymentTemplate), () => new EmployeePaymentTemplateValidator());
            Mapping.Add(typeof(IPayRunFilter), () => new PayRunFilterValidator());
            Mapping.Add(typeof(IPayRunLeaveInAdvance), () => new PayRunLeaveInAdvanceValidator());
            Mapping.Add(typeof(IPayRunParameters), () => new PayRunParametersValidator());
            Mapping.Add(typeof(ITaxTransactionComponent), () => new TaxTransactionComponentValidator());
            Mapping.Add(typeof(ITaxTransaction), () => new TaxTransactionValidator());
            Mapping.Add(typeof(IPaySuperannuationEvent), () => new PaySuperannuationEventValidator());
            Mapping.Add(typeof(IPaySuperannuationEventLine), () => new PaySuperannuationEventLineValidator());
            Mapping.Add(typeof(ISuperannuationFund), () => new SuperannuationFundValidator());
            // Two fund interfaces share one validator type, and each lookup still builds its own
            // instance.
            Mapping.Add(typeof(ISAPISuperannuationFund), () => new SuperannuationFundValidator());
        }

        /// <summary>
        /// Returns null for a null type; otherwise returns the result of the first matching
        /// factory, or throws when no mapping applies.
        /// </summary>
        public static IValidator GetValidator(Type entityType)
        {
            if (entityType == null)
            {
                return null;
            }

            // The exact match is tried only for interface types; a class type goes straight to its
            // interfaces.
            if (entityType.IsInterface && Mapping.TryGetValue(entityType, out var validatorFactory))
            {
                // A null delegate gives null, and a delegate that returns null gives null as well.
                return validatorFactory?.Invoke() ?? null;
            }

            // The interfaces returned by GetDirectInterfaces are tried in their returned order,
            // and the first one with a registered factory decides the validator.
            var interfaces = entityType.GetDirectInterfaces();

            foreach (var @interface in interfaces)
            {
                // This null test is on the factory delegate, not on what it returns, so a
                // registered factory that returns null still ends the search with null.
                if (Mapping.TryGetValue(@interface, out validatorFactory) &&
                    validatorFactory != null)
                {
                    return validatorFactory();
                }
            }

            // Reached when neither the type itself nor any interface from GetDirectInterfaces is
            // in the table.
            throw new Exception($"You must implement ValidatorMapping for type {entityType.FullName}");
        }
    }
}
