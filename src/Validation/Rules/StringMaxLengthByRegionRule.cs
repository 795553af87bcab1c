/*
 * Limits a string's length to one of two maxima: the Australian limit for that region and the New
 * Zealand limit for any other.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class StringMaxLengthByRegionRule : PropertyRule<string, int, int>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.StringLengthIsValid;

        public override bool EvaluationFunction(IScopedDictionary context, string str, int maxLengthAu, int maxLengthNz)
        {
            // Blank strings pass without a length check, so whitespace longer than the limit still
            // passes.
            if (string.IsNullOrWhiteSpace(str))
            {
                return true;
            }

            var maxLength = context.GetComplianceRegion() == ComplianceRegion.Australia ? maxLengthAu : maxLengthNz;
            // The limit is inclusive: with a maximum of 10, a 10-character string passes and an
            // 11-character one fails.
            return str.Length <= maxLength;
        }
    }
}
