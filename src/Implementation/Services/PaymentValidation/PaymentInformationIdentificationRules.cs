/*
 * Turns a JSON array of rules into a dictionary keyed by target type, built once in the
 * constructor. Any failure logs an error and yields an empty dictionary instead of an exception:
 * blank input, malformed JSON, an invalid regex pattern thrown by a rule's constructor, or two
 * rules with the same target type.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Enums.OnlinePayments;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation
{
    public class PaymentInformationIdentificationRules
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public Dictionary<TargetType, PaymentInformationIdentificationRule> Rules { get; }

        public PaymentInformationIdentificationRules(string rulesString)
        {
            Rules = ParseRulesFromJson(rulesString);
        }

        private static Dictionary<TargetType, PaymentInformationIdentificationRule> ParseRulesFromJson(string rulesString)
        {
            var rules = new Dictionary<TargetType, PaymentInformationIdentificationRule>();

            if (string.IsNullOrWhiteSpace(rulesString))
            {
                Logger.Error($"Payment information rules string is null or empty.");
                return rules;
            }

            var settings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter> { new SafeTargetTypeConverter() },
                Error = (_, args) =>
                {
                    // Leaving errors unhandled makes the serializer throw, so the catch below
                    // decides the outcome instead of keeping partly filled rules.
                    args.ErrorContext.Handled = false;
                }
            };


            try
            {
                var rulesList = JsonConvert.DeserializeObject<List<PaymentInformationIdentificationRule>>(rulesString, settings);

                // Throws on duplicate keys; unreadable target types all become Undefined through
                // the converter, so two of them collide here too.
                rules = rulesList.ToDictionary(rule => rule.TargetType);

                return rules;
            }
            catch (System.Exception e)
            {
                Logger.Error($"Failed to parse payment information rules: {e.Message}");
                return rules;
            }

           
        }
    }
}
