using System.Globalization;
using System.Xml;

namespace FireStarter.BO.Xml
{
    /// <summary>
    /// Helpers for writing the class-definition XML.
    /// </summary>
    internal static class XmlUtilities
    {
        /// <summary>
        /// Creates the element in the parent's document and appends it to the parent.
        /// </summary>
        public static XmlElement createXmlElement(XmlElement parent, string name)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Sets the attribute unless the value's text is empty or equals the text of one of the
        /// defaults.
        /// </summary>
        public static void setXmlAttribute(XmlElement element, string name, object value, params object[] defaults)
        {
            string valueString = ObjectValueToString(value);
            if (string.IsNullOrEmpty(valueString)) return;
            foreach (object defaultValue in defaults)
            {
                if (valueString == ObjectValueToString(defaultValue)) return;
            }
            element.SetAttribute(name, valueString);
        }

        /// <summary>
        /// The text written for a value: null for null, "true" or "false" for a Boolean, and the
        /// invariant text otherwise.
        /// </summary>
        public static string ObjectValueToString(object value)
        {
            if (value == null) return null;
            if (value is bool) return (bool)value ? "true" : "false";
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
