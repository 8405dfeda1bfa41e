using System;
using System.IO;
using System.Xml.Serialization;

namespace TORBENIX.AppLogic._0Basics._4Various
{
    public static class XmlDeserializer
    {
        /// <summary>
        /// The object of that type that the XML text holds. Throws an ArgumentNullException
        /// without a text and an ApplicationException when the text holds no such object.
        /// </summary>
        public static object XmlContentToObject(Type type, string content)
        {
            using (StringReader reader = new StringReader(content))
            {
                try
                {
                    return new XmlSerializer(type).Deserialize(reader);
                }
                catch (InvalidOperationException ex)
                {
                    throw new ApplicationException(ex.Message, ex);
                }
            }
        }
    }
}
