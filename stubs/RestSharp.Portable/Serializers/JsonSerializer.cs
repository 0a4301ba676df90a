/*
 * Stand-in for the RestSharp.Portable package (not served by any registry here): request bodies
 * serialized as JSON with Newtonsoft.Json.
 */
using System.Text;
using Newtonsoft.Json;

namespace RestSharp.Portable.Serializers
{
    public interface ISerializer
    {
        string ContentType { get; }

        byte[] Serialize(object obj);
    }

    public class JsonSerializer : ISerializer
    {
        public string ContentType => "application/json; charset=utf-8";

        public byte[] Serialize(object obj)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj));
        }
    }
}
