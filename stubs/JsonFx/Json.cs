// Replacement for the JsonFx JSON library (not JsonFx): hands on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public class JsonWriter
    {
        public string Write(object value) { return JsonConvert.SerializeObject(value); }
    }

    public class JsonReader
    {
        public T Read<T>(string value) { return JsonConvert.DeserializeObject<T>(value); }
    }
}
