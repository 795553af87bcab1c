/*
 * Holds one configured rule as read from JSON; because every property is get-only, Json.NET fills
 * it through the constructor, matching parameter names to the JSON keys. The regex is compiled
 * here once, case-insensitive and multiline, and kept out of JSON.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using VALNEVIK.Huxley.API.Enums.OnlinePayments;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation
{
    public class PaymentInformationIdentificationRule
    {
        public PaymentInformationIdentificationRule(bool isEnabled, TargetType targetType,
            string regexPattern, List<string> specificValues = null)
        {
            IsEnabled = isEnabled;
            TargetType = targetType;
            // A null pattern or value list becomes an empty one, so matchers never see null; a
            // blank pattern leaves Regex null, which callers treat as no regex match.
            RegexPattern = regexPattern ?? string.Empty;
            SpecificValues = specificValues ?? new List<string>();
            Regex = string.IsNullOrWhiteSpace(RegexPattern) ? null : new Regex(RegexPattern,
                RegexOptions.Compiled |
                RegexOptions.Multiline | // "^" and "$" match at the start and end of each line (not the whole input)
                RegexOptions.IgnoreCase);
        }

        [JsonProperty("IsEnabled")]
        public bool IsEnabled { get; }

        [JsonProperty("TargetType")]
        [JsonConverter(typeof(SafeTargetTypeConverter))]
        public TargetType TargetType { get; }

        [JsonProperty("RegexPattern")]
        public string RegexPattern { get; }

        [JsonProperty("SpecificValues")]
        public List<string> SpecificValues { get; }

        [JsonIgnore]
        public Regex Regex { get; }
    }
}
