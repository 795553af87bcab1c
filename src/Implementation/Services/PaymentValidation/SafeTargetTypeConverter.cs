using System;
using VALNEVIK.Huxley.API.Enums.OnlinePayments;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation
{
    /// <summary>
    /// Reads target types leniently so one bad value does not fail the whole rules list.
    /// </summary>
    public class SafeTargetTypeConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType,
            object existingValue, JsonSerializer serializer)
        {
            // If parse fails, return default enum value
            try
            {
                // Handle both string and numeric values
                if (reader.TokenType == JsonToken.String || reader.TokenType == JsonToken.Integer)
                {
                    return base.ReadJson(reader, objectType, existingValue, serializer);
                }
            }
            catch (Exception)
            {
                // Silently ignore the parsing error
            }

            // Tokens other than string or integer, and unknown names, all become Undefined.
            return TargetType.Undefined;
        }
    }
}
