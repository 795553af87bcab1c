/*
 * Finds payment information in free text using two rule sets parsed from JSON strings:
 * identification rules produce matches and ignore rules veto them. Each enabled identification
 * rule is tried against the whole input and gives at most one result, checking its specific
 * substrings before its regex. A match is then dropped if the ignore rule with the same target
 * type, or the Undefined ignore rule that covers every type, also matches the input. Both rule
 * sets are fixed at construction and only read afterwards.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using VALNEVIK.Huxley.API.Enums.OnlinePayments;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation
{
    public class PaymentInformationIdentificationRulesHelper : IPaymentInformationIdentificationRulesHelper
    {
        public PaymentInformationIdentificationRules PaymentInformationIdentificationRules { get; }

        public PaymentInformationIdentificationRules PaymentInformationIgnoreRules { get; }



        public PaymentInformationIdentificationRulesHelper(string paymentInformationIdentificationRules, string paymentInformationIgnoreRules)
        {
            PaymentInformationIdentificationRules = new PaymentInformationIdentificationRules(paymentInformationIdentificationRules);
            PaymentInformationIgnoreRules = new PaymentInformationIdentificationRules(paymentInformationIgnoreRules);
        }

        public List<PaymentInformationIdentificationResult> IdentifyPaymentInformation(string input)
        {
            var results = new List<PaymentInformationIdentificationResult>();

            // Blank input or an empty identification rule set returns an empty list; an empty
            // ignore set only means nothing gets filtered.
            if (!IsValidInput(input) || !HasValidRules(PaymentInformationIdentificationRules))
            {
                return results;
            }

            foreach (var ruleEntry in PaymentInformationIdentificationRules.Rules)
            {
                var rule = ruleEntry.Value;
                if (!IsRuleEnabled(rule))
                {
                    continue;
                }

                // Example: with specific value "bank transfer" and input "Pay by Bank Transfer",
                // the match succeeds case-insensitively and the result carries the configured text
                // "bank transfer", not the input's casing.
                var matchResult = TryMatchRule(rule, input);
                if (matchResult.isMatch)
                {
                    var result = new PaymentInformationIdentificationResult(true, matchResult.matchedValue, rule.TargetType);
                    
                    // Check if this match should be ignored
                    if (!ShouldIgnoreResult(input, result))
                    {
                        results.Add(result);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Ignore rules are matched against the full original input, not the matched value, so an
        /// ignore rule can suppress a match by finding any other text in the same input. The
        /// type-specific rule is checked first, but either one matching is enough.
        /// </summary>
        private bool ShouldIgnoreResult(string originalInput, PaymentInformationIdentificationResult result)
        {
            if (!HasValidRules(PaymentInformationIgnoreRules))
            {
                return false;
            }

            // Check if ignore rule for this specific targetType matches
            if (PaymentInformationIgnoreRules.Rules.TryGetValue(result.TargetType, out var targetTypeIgnoreRule))
            {
                if (IsRuleEnabled(targetTypeIgnoreRule))
                {
                    var ignoreMatchResult = TryMatchRule(targetTypeIgnoreRule, originalInput);
                    if (ignoreMatchResult.isMatch)
                    {
                        return true;
                    }
                }
            }

            // Check if Undefined ignore rule matches (applies to all target types)
            if (PaymentInformationIgnoreRules.Rules.TryGetValue(TargetType.Undefined, out var allIgnoreRule))
            {
                if (IsRuleEnabled(allIgnoreRule))
                {
                    var ignoreMatchResult = TryMatchRule(allIgnoreRule, originalInput);
                    if (ignoreMatchResult.isMatch)  
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool IsValidInput(string input)
        {
            return !string.IsNullOrWhiteSpace(input);
        }

        private static bool HasValidRules(PaymentInformationIdentificationRules rules)
        {
            // Also guards against a null wrapper, although the constructor sets both wrappers.
            return rules?.Rules != null && rules.Rules.Count > 0;
        }

        private static bool IsRuleEnabled(PaymentInformationIdentificationRule rule)
        {
            return rule.IsEnabled;
        }

        /// <summary>
        /// Returns the first hit in this order: the first non-blank specific value found as a
        /// substring, otherwise the first regex match; with no hit it returns false and an empty
        /// string.
        /// </summary>
        private static (bool isMatch, string matchedValue) TryMatchRule(PaymentInformationIdentificationRule rule, string input)
        {
            // First try specific values (faster than regex)
            var specificResult = TryMatchSpecificValues(rule.SpecificValues, input);
            if (specificResult.isMatch)
            {
                return specificResult;
            }

            // Then try regex pattern
            return TryMatchRegex(rule.Regex, input);
        }

        private static (bool isMatch, string matchedValue) TryMatchSpecificValues(List<string> specificValues, string input)
        {
            // A null or empty list skips straight to no match.
            if (specificValues?.Count > 0)
            {
                foreach (var value in specificValues)
                {
                    if (IsSpecificValueMatch(value, input))
                    {
                        return (true, value);
                    }
                }
            }

            return (false, string.Empty);
        }

        private static bool IsSpecificValueMatch(string specificValue, string input)
        {
            // Blank configured values never count as a match; otherwise the test is an ordinal,
            // case-insensitive substring search.
            return !string.IsNullOrWhiteSpace(specificValue) &&
                   input.IndexOf(specificValue, System.StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static (bool isMatch, string matchedValue) TryMatchRegex(Regex regex, string input)
        {
            if (regex == null)
            {
                return (false, string.Empty);
            }

            var match = regex.Match(input);
            // Only the first match in the input is used; later occurrences are not reported.
            return match.Success ? (true, match.Value) : (false, string.Empty);
        }
    }
}
