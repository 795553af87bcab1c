/*
 * Matches a string against one of two patterns, chosen by the context's compliance region. Blank
 * input passes, and so does an Australian or New Zealand region whose own pattern is blank.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Utilities.API;
using System.Text.RegularExpressions;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class RegularExpressionMatchByRegionRule : PropertyRule<string, string, string>
    {
        public override Huxley.API.ValidationCodes DefaultFailureCode => ValidationCodes.StringRegularExpressionMatch;

        public override bool EvaluationFunction([NotNull] IScopedDictionary context, [CanBeNull] string str, string regexAu, string regexNz)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return true;
            }
            var complianceRegion = context.GetComplianceRegion();
            if ((complianceRegion == ComplianceRegion.Australia && string.IsNullOrWhiteSpace(regexAu)) ||
                (complianceRegion == ComplianceRegion.NewZealand && string.IsNullOrWhiteSpace(regexNz)))
            {
                return true;
            }

            // Any region other than Australia uses the New Zealand pattern. Regex.IsMatch finds a
            // match anywhere in the string unless the pattern is anchored with ^ and $.
            var regex = complianceRegion == ComplianceRegion.Australia ? regexAu : regexNz;
            return Regex.IsMatch(str, regex);
        }
    }
}
