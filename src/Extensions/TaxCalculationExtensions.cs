/*
 * Converts a tax-inclusive amount into its tax-exclusive part for a tax code, and totals the tax
 * that a set of transaction components adds to cost. The public entry rejects a zero quantity,
 * then sends consolidated codes to the consolidated path and every other code to the single-code
 * path. Consolidated codes look up their child codes in the supplied dictionary. Both paths turn
 * the code's percentage into a signed rate through GetTaxRate and round tax amounts by the code's
 * rounding method, except the consolidated luxury car branch, which returns its figure unrounded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Extensions
{
    public static class TaxCalculationExtensions 
    {
        /// <summary>
        /// Quantity is checked here because the luxury car calculations divide by it; for a single
        /// code that is not a luxury car it has no effect on the result.
        /// </summary>
        public static decimal GetTaxExclusiveAmount(this ITaxCodeProjection taxCode, IDictionary<int, ITaxCodeProjection> taxCodeProjections, decimal  totalTaxInclusiveAmount, decimal quantity = 1)
        {
            if (quantity == 0)
            {
                throw new ArgumentOutOfRangeException("quantity", "The quantity must not be zero.");
            }
            if (taxCode.CodeType == TaxCodeType.Consolidated)
            {
                return GetTaxExclusiveValueConsolidated(taxCode, taxCodeProjections, totalTaxInclusiveAmount, quantity);
            }
            return GetTaxExclusiveValue(taxCode, totalTaxInclusiveAmount, quantity);
        }

        private static decimal GetTaxExclusiveValue(ITaxCodeProjection taxCode, decimal taxInclusiveAmount, decimal quantity)
        {
            decimal taxExclusiveAmount;
            decimal taxRate = taxCode.GetTaxRate();
            // Luxury car tax is worked out per unit and applies only to the part of the unit
            // amount above a threshold, which is the code's Threshold divided by 1.1.
            if (taxCode.CodeType == TaxCodeType.LuxuryCar)
            {
                decimal threshold = Math.Abs(taxCode.Threshold / 1.1m);
                if (Math.Abs(taxInclusiveAmount / quantity) > threshold)
                {
                    taxExclusiveAmount =
                        ((Math.Abs(taxInclusiveAmount / quantity) + (threshold * taxRate)) / (1m + taxRate)) * quantity;
                    if (taxInclusiveAmount / quantity < 0m)
                    {
                        taxExclusiveAmount *= -1;
                    }
                }
                else
                {
                    // At or below the threshold no luxury car tax is taken, so the whole amount is
                    // exclusive.
                    taxExclusiveAmount = taxInclusiveAmount;
                }
            }
            else
            {
                taxExclusiveAmount = GetTaxExclusiveAmount(taxInclusiveAmount, taxRate, 0);
            }
            // The result is then adjusted so that the tax it implies is rounded by the code's
            // rounding method.
            taxExclusiveAmount = GetTaxExclusiveAmountWithRounding(taxCode, taxInclusiveAmount, taxExclusiveAmount);

            return taxExclusiveAmount;
        }

        /// <summary>
        /// Splits the amount across child codes: luxury car tax only when the unit amount, net of
        /// the other children's rates, exceeds the threshold, otherwise just the other children.
        /// </summary>
        private static decimal GetTaxExclusiveValueConsolidated(ITaxCodeProjection taxCode, IDictionary<int, ITaxCodeProjection> taxCodeProjections, decimal taxInclusiveAmount, decimal quantity)
        {
            // assume we only have one luxury car tax component
            var luxuryTaxCodeComponent = taxCode.Children.Select(taxCodeChildId => new
            {
                childId = taxCodeChildId,
                taxCodeChild = taxCodeProjections[taxCodeChildId]
            }).Where(a => a.taxCodeChild.CodeType == TaxCodeType.LuxuryCar).Select(a => a.taxCodeChild).FirstOrDefault();

            // Missing child ids make the dictionary indexer throw KeyNotFoundException; with no
            // other children the sum is 0.
            var sumOfTaxRatesExceptLuxuryCarRate = taxCode.Children.Select(taxCodeChildId => new
            {
                childId = taxCodeChildId,
                taxCodeChild = taxCodeProjections[taxCodeChildId]
            }).Where(a => a.taxCodeChild.CodeType != TaxCodeType.LuxuryCar).Sum(a => a.taxCodeChild.GetTaxRate());

            if (luxuryTaxCodeComponent != null)
            {
                var luxuryCarTaxRate = luxuryTaxCodeComponent.GetTaxRate();
                decimal threshold = Math.Abs(luxuryTaxCodeComponent.Threshold / 1.1m);

                // The condition compares the amount net of the other tax components with the luxury car threshold,
                // since that's the only valid scenario where luxury car tax is taken from consolidated tax
                if (Math.Abs(taxInclusiveAmount / quantity / (1 + sumOfTaxRatesExceptLuxuryCarRate)) > threshold)
                {
                    // With 10% and 33% children and a 60000 adjusted threshold, 100000 nets to
                    // 90909.09, above the threshold, giving (100000 + 19800) / 1.43 ≈ 83776.22.
                    decimal CommonComponent = ((Math.Abs(taxInclusiveAmount / quantity) + (threshold * luxuryCarTaxRate))
                        / (1 + luxuryCarTaxRate + sumOfTaxRatesExceptLuxuryCarRate)) * quantity;
                    if (taxInclusiveAmount / quantity < 0)
                    {
                        CommonComponent *= -1;
                    }

                    return CommonComponent;
                }
            }

            // Without luxury car tax, or below its threshold, the amount is divided by one plus
            // the summed rate of the other children.
            decimal taxExclusiveAmount = GetTaxExclusiveAmount(taxInclusiveAmount, sumOfTaxRatesExceptLuxuryCarRate, 0);

            // Each non-luxury child's tax is rounded separately before summing, so the returned
            // exclusive amount plus those rounded taxes equals the inclusive amount exactly.
            var allOtherTaxAmount = taxCode.Children.Select(taxCodeChildId => new
            {
                childId = taxCodeChildId,
                taxCodeChild = taxCodeProjections[taxCodeChildId]
            }).Select(a => new
            {
                a,
                taxValue = GetTaxAmountRounding(a.taxCodeChild, taxExclusiveAmount * a.taxCodeChild.GetTaxRate())
            }).Where(a => a.a.taxCodeChild.CodeType != TaxCodeType.LuxuryCar)
                        .Sum(a => a.taxValue);

            return taxInclusiveAmount - allOtherTaxAmount;
        }

        private static decimal GetTaxExclusiveAmount(decimal taxInclusiveAmount, decimal taxRate, decimal threshold)
        {
            // Callers pass a threshold of 0, so this reduces to amount / (1 + rate); for example
            // 110 at 0.10 gives 100.
            return (taxInclusiveAmount + (threshold * taxRate)) / (1 + taxRate);
        }

        private static decimal GetTaxRate(this ITaxCodeProjection taxCode)
        {
            // Rate is a percentage, so 10 becomes 0.10.
            decimal taxRate = (decimal)taxCode.Rate / 100m;
            switch (taxCode.CodeType)
            {
                case TaxCodeType.ExpatriateWithholding:
                    // Withholding codes yield a negative rate, which lowers the divisor and so
                    // raises the exclusive amount.
                    return -1m * taxRate;
                case TaxCodeType.OtherExempt:
                    return 0;
                default:
                    return taxRate;
            }
        }

        private static decimal GetTaxExclusiveAmountWithRounding(ITaxCodeProjection taxCode, decimal taxInclusiveAmount, decimal exclusiveAmount)
        {
            // The tax is rounded rather than the exclusive amount, so exclusive plus tax still
            // equals the inclusive amount.
            decimal taxAmount = taxInclusiveAmount - exclusiveAmount;
            taxAmount = GetTaxAmountRounding(taxCode, taxAmount);

            exclusiveAmount = taxInclusiveAmount - taxAmount;
            return exclusiveAmount;
        }

        private static decimal GetTaxAmountRounding(ITaxCodeProjection taxCode, decimal taxAmount)
        {
            // A null or unrecognised method leaves the amount unrounded; the other cases round to
            // 0 or 2 decimal places.
            switch (taxCode.RoundingMethod)
            {
                case "Truncate":
                    taxAmount = VALNEVIK.Huxley.Utilities.RoundingUtility.Truncate(taxAmount, 0);
                        break;
                case "RoundMoney":
                    taxAmount = VALNEVIK.Huxley.Utilities.RoundingUtility.Round(taxAmount, 2);
                        break;
                case "RoundDownNearestDollar":
                    taxAmount = VALNEVIK.Huxley.Utilities.RoundingUtility.Round(taxAmount, 0);
                        break;
                default:
                    break;
            }

            return taxAmount;
        }

        /// <summary>
        /// Withheld components reduce the total, post-event components are ignored, and every other
        /// component adds its local-currency amount; no components give 0.
        /// </summary>
        internal static decimal GetEffectiveTaxAmount(this IEnumerable<ISAPITaxTransactionComponent> components)
        {
            decimal amountOfTaxAddedToCost = 0;
            foreach (var component in components)
            {
                if (component is ISAPIWithheldComponent)
                {
                    amountOfTaxAddedToCost -= component.Amount.ValueInLocalCurrency;
                }
                else
                {
                    //IOperationalTaxComponent, ISAPIPostEventComponent, ISAPIAccruedComponent
                    //ISAPILodgementComponent, ISAPIPaymentComponent, ISAPITaxAdjustmentComponent
                    if (component is ISAPIPostEventComponent == false)
                        amountOfTaxAddedToCost += component.Amount.ValueInLocalCurrency;
                }
            }
            return amountOfTaxAddedToCost;
        }
    }
}
