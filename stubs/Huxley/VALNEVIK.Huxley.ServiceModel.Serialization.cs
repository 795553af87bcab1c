// Stand-in for the platform's JSON serializer (VALNEVIK.Huxley.ServiceModel.Serialization), over Newtonsoft JSON.
// Every object is written with its type, so text read back into an interface type gets the same classes again.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace VALNEVIK.Huxley.ServiceModel.Serialization
{
    public class JsonSerializer
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects,
            SerializationBinder = new LoadedTypesBinder(),
        };

        /// <summary>The object as JSON text: its members in declaration order, <c>DataMember</c> names as the JSON names.</summary>
        public string Serialize(object value) => JsonConvert.SerializeObject(value, Settings);

        public T Deserialize<T>(string value) => JsonConvert.DeserializeObject<T>(value, Settings);

        /// <summary>Finds a written type among the loaded assemblies, generated ones included.</summary>
        private class LoadedTypesBinder : ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName)
            {
                return AppDomain.CurrentDomain.GetAssemblies()
                                .Where(a => assemblyName == null || a.GetName().Name == assemblyName)
                                .Select(a => a.GetType(typeName))
                                .First(t => t != null);
            }

            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = serializedType.Assembly.GetName().Name;
                typeName = serializedType.FullName;
            }
        }
    }
}
