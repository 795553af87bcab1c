/*
 * Fails an event when more than one of its lines uses a tax code whose CalculationMethod is
 * "ProportionalThreshold" or "ConsolidatedThreshold". Zero or one such line passes.
 */
using BrightSword.SwissKnife;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    internal class TransactionLinesHaveNoneOrOneThresholdTaxRule : ObjectRule<IGeneralAccountingEvent>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.TransactionLinesHaveMultipleThresholdTax;
            }
        }

        /// <summary>
        /// Example: three lines using a ProportionalThreshold code, a ConsolidatedThreshold code
        /// and a non-threshold code count as 2 and fail. Lines are counted individually, so two
        /// lines sharing the same threshold code also count as 2.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, IGeneralAccountingEvent generalAccountingEvent)
        {
            // ReSharper disable once PossibleMultipleEnumeration
            return generalAccountingEvent.Lines.Count(a => IsThresholdTax(context, a)) <= 1;
        }

        /// <summary>
        /// The line's TaxTransaction is passed through Maybe with false as the fallback result. The
        /// lambda decides the threshold case from the transaction's tax code.
        /// </summary>
        private static bool IsThresholdTax(IScopedDictionary context, IGeneralAccountingEventLine line)
        {
            return line.TaxTransaction.Maybe(a =>
            {
                // The lookup result is cast to ITaxCodeProjection with as. A code that is not
                // found, or whose projection lacks that interface, counts as non-threshold. Method
                // names are compared as exact, case-sensitive strings.
                var taxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(a.TaxCodeId) as ITaxCodeProjection;
                return taxCode != null && (taxCode.CalculationMethod == "ProportionalThreshold" ||
                                           taxCode.CalculationMethod == "ConsolidatedThreshold");
            }, false);
        }
    }
}
