/*
 * Converts objects to and from JSON text with DataContractJsonSerializer. Both directions go
 * through UTF-8 bytes in a MemoryStream that is disposed when the method ends.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace ClothingThemeEditor
{
    /// <summary>
    /// 处理对象与JSON格式的数据之间的序列化和反序列化
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 将Json数据自动反序列化成Object返回
        /// </summary>
        public static T parse<T>(String jsonString)
        {
            // A null jsonString makes GetBytes throw before any parsing starts.
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                // ReadObject throws a SerializationException on malformed JSON, and the cast
                // throws if the result isn't a T.
                return (T)ser.ReadObject(ms);
            }
        }
        /// <summary>
        /// 将对象序列化成JSON格式
        /// </summary>
        public static string stringify(Object jsonObject)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // The serializer uses the runtime type rather than the declared Object, so the
                // concrete type's data contract is written.
                DataContractJsonSerializer ser = new DataContractJsonSerializer(jsonObject.GetType());
                ser.WriteObject(ms, jsonObject);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }
}
