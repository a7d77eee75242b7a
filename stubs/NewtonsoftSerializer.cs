// Stand-in for the Newtonsoft serializer package of StackExchange.Redis.Extensions
// (StackExchange.Redis.Extensions.Newtonsoft), which the package feed does not serve: the
// ISerializer the Redis client stores cache values with, as UTF-8 JSON written by Newtonsoft.Json.
using System.Text;
using Newtonsoft.Json;
using StackExchange.Redis.Extensions.Core;

namespace StackExchange.Redis.Extensions.Newtonsoft;

public class NewtonsoftSerializer : ISerializer
{
    public byte[] Serialize<T>(T item)
    {
        return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, typeof(T), null));
    }

    public T Deserialize<T>(byte[] serializedObject)
    {
        return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(serializedObject));
    }
}
