// Stand-in for the platform's JSON serializer (VALNEVIK.Huxley.ServiceModel.Serialization), over Newtonsoft JSON.
using Newtonsoft.Json;

namespace VALNEVIK.Huxley.ServiceModel.Serialization
{
    public class JsonSerializer
    {
        /// <summary>The object as JSON text: its members in declaration order, <c>DataMember</c> names as the JSON names.</summary>
        public string Serialize(object value) => JsonConvert.SerializeObject(value);
    }
}
