using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Core.Serialization
{
    /// <summary>
    /// Writes property names in snake_case, keeps dictionary keys as given and leaves out null properties.
    /// </summary>
    public class SnakeCaseJsonObjectConverter<T> : IJsonObjectConverter<T>
    {
        private readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
            NullValueHandling = NullValueHandling.Ignore
        };

        public string Serialize(T value)
        {
            // One settings object is reused on every call, so the contract resolver's per-type
            // cache is built once per converter.
            return JsonConvert.SerializeObject(value, _settings);
        }
    }
}
