/*
 * Thin wrappers that turn objects into JSON text and back with Newtonsoft.Json's JsonConvert and
 * its default settings.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace FenteLio
{
    public class SerializationHelper
    {
        public T DeserializeUsingJsonConvert<T>(string entityToDeserialize)
        {
            return JsonConvert.DeserializeObject<T>(entityToDeserialize);
        }

        public string SerializeUsingJsonConvert(object entityToSerialize)
        {
            return JsonConvert.SerializeObject(entityToSerialize);
        }
    }
}
