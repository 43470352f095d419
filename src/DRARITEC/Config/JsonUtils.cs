/*
 * Thin wrappers over Json.NET with indented output. TypeNameHandling defaults to All, so type
 * names are written and read back and derived types round-trip. Both calls must use the same
 * TypeNameHandling and resolver, and a null resolver leaves Json.NET's default contract handling.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Object = System.Object;

namespace DRARITEC.Config
{
    public static class JsonUtils
    {
        public static string GetJsonString(Object input, TypeNameHandling typeNameHandling = TypeNameHandling.All, IContractResolver contractResolver = null)
        {
            var settings = new JsonSerializerSettings
            {
                TypeNameHandling = typeNameHandling,
                ContractResolver = contractResolver
            };
            return JsonConvert.SerializeObject(input, Formatting.Indented, settings);
        }

        public static T GetObjectFromJson<T>(string input,TypeNameHandling typeNameHandling = TypeNameHandling.All, IContractResolver contractResolver = null)
        {
            var settings = new JsonSerializerSettings
            {
                TypeNameHandling = typeNameHandling,            
                ContractResolver = contractResolver
            };
            return JsonConvert.DeserializeObject<T>(input, settings);
        }
    }
}
