// Stand-in for the platform's JSON:API helper (VALNEVIK.Huxley.Utilities.Json), over Newtonsoft JSON.
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace VALNEVIK.Huxley.Utilities.Json
{
    public static class JsonApiUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            Converters = { new StringEnumConverter() },
        };

        /// <summary>
        /// A JSON:API document of one resource: <c>{"data":{"type":..., "attributes":...}}</c>, the type named after
        /// the object's class and its members (camel case, enums by name) as the attributes.
        /// </summary>
        public static string CreateJsonApiDataPayload(object payload) =>
            JsonConvert.SerializeObject(new { data = new { type = payload.GetType().Name, attributes = payload } }, Settings);
    }
}
