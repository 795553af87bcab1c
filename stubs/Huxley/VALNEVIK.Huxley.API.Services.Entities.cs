// Stand-in for the platform's tax-code calculation methods (VALNEVIK.Huxley.API.Services.Entities).
namespace VALNEVIK.Huxley.API.Services.Entities
{
    public static class TaxCodeCalculationMethod
    {
        /// <summary>
        /// Foreign-currency transactions take flat-rate tax only: every method but the two threshold
        /// methods (whose tax depends on an amount over a threshold).
        /// </summary>
        public static bool AllowedForForeignTransaction(string calculationMethod) =>
            calculationMethod != "ProportionalThreshold" && calculationMethod != "ConsolidatedThreshold";
    }
}
