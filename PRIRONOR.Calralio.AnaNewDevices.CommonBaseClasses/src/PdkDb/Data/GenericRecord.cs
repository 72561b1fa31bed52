/*
 * Serializes records by reflection: ReadXml and WriteXml walk the runtime type's properties and
 * hand each value to ReadValue or WriteValue, which recurse into arrays, nested records and other
 * IXmlSerializable values and leave simple values to ToText and FromText. Reading matches child
 * elements to properties by local name, so input order is free. Each record reads its own wrapping
 * element but writes only its content, which is how XmlSerializer drives IXmlSerializable and how
 * WriteValue calls a nested record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    /// <summary>
    /// Base of the PDK data records. The records that declare IXmlSerializable read and write their
    /// XML through the members here: one element per public read/write property (named as the
    /// property, in declaration order; a null value is left out), text for simple values (enums by
    /// name, numbers and dates as XmlConvert writes them), nested elements for a record, and an
    /// element holding one element per item (named after the item type) for an array.
    /// </summary>
    [Serializable]
    public abstract class GenericRecord : IGenericRecord
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var properties = GetXmlProperties(GetType()).ToDictionary(property => property.Name);
            // Captured before ReadStartElement moves on: an empty element such as <record/> has no
            // end tag, so ReadEndElement must not run for it.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }

            // MoveToContent skips whitespace and comments and the loop stops at the closing tag;
            // properties with no matching element keep their current value.
            while (reader.MoveToContent() == XmlNodeType.Element)
            {
                PropertyInfo property;
                if (properties.TryGetValue(reader.LocalName, out property))
                {
                    property.SetValue(this, ReadValue(reader, property.PropertyType));
                }
                else
                {
                    // An unknown element is skipped with its whole subtree, so extra fields in a
                    // file do not stop the read.
                    reader.Skip();
                }
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var property in GetXmlProperties(GetType()))
            {
                WriteValue(writer, property.Name, property.GetValue(this));
            }
        }

        private static IEnumerable<PropertyInfo> GetXmlProperties(Type type)
        {
            // Uses the runtime type, so a derived record's own properties are included; indexers,
            // read-only or write-only properties and those marked XmlIgnore are left out.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                                   && !property.IsDefined(typeof(XmlIgnoreAttribute), true));
        }

        private static void WriteValue(XmlWriter writer, string name, object value)
        {
            if (value == null)
            {
                // A null array item also writes nothing, so an array holding a null comes back
                // shorter after a round trip.
                return;
            }

            writer.WriteStartElement(name);
            if (value is Array array)
            {
                foreach (var item in array)
                {
                    // Items are named after the element type, e.g. a ChartSectionRecord[] gives
                    // one ChartSectionRecord element per item; reading does not check the item
                    // element names.
                    WriteValue(writer, array.GetType().GetElementType().Name, item);
                }
            }
            else if (value is GenericRecord record)
            {
                record.WriteXml(writer);
            }
            else if (value is IXmlSerializable serializable)
            {
                serializable.WriteXml(writer);
            }
            else
            {
                writer.WriteString(ToText(value));
            }

            writer.WriteEndElement();
        }

        private static object ReadValue(XmlReader reader, Type type)
        {
            if (type.IsArray)
            {
                var items = new List<object>();
                bool isEmpty = reader.IsEmptyElement;
                // Same empty-element handling as ReadXml: <list/> yields a zero-length array.
                reader.ReadStartElement();
                if (!isEmpty)
                {
                    while (reader.MoveToContent() == XmlNodeType.Element)
                    {
                        items.Add(ReadValue(reader, type.GetElementType()));
                    }

                    reader.ReadEndElement();
                }

                // Copied into a typed array because the property setter needs, for example,
                // ChartSectionRecord[] rather than object[].
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }

                return array;
            }

            if (typeof(GenericRecord).IsAssignableFrom(type))
            {
                // Needs a public parameterless constructor; the nested record consumes its own
                // start and end tags.
                var record = (GenericRecord)Activator.CreateInstance(type);
                record.ReadXml(reader);
                return record;
            }

            if (typeof(IXmlSerializable).IsAssignableFrom(type))
            {
                var serializable = (IXmlSerializable)Activator.CreateInstance(type);
                serializable.ReadXml(reader);
                return serializable;
            }

            // Nullable<T> is unwrapped to T, so an int? element reads like an int; an empty
            // element then fails in the conversion instead of giving null.
            return FromText(reader.ReadElementContentAsString(), Nullable.GetUnderlyingType(type) ?? type);
        }

        private static string ToText(object value)
        {
            if (value is DateTime dateTime)
            {
                // RoundtripKind keeps the DateTimeKind: a UTC value ends in Z, a local one carries
                // its offset, an unspecified one has neither.
                return XmlConvert.ToString(dateTime, XmlDateTimeSerializationMode.RoundtripKind);
            }

            if (value is bool flag)
            {
                // Gives lowercase true or false, where Convert.ToString would give True.
                return XmlConvert.ToString(flag);
            }

            // Invariant culture writes 1.5 rather than 1,5 whatever the machine locale; enums come
            // out by name.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }

            if (type.IsEnum)
            {
                // Case-sensitive; a name the enum does not define throws ArgumentException.
                return Enum.Parse(type, text);
            }

            if (type == typeof(DateTime))
            {
                return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            }

            if (type == typeof(bool))
            {
                // Accepts true, false, 1 and 0.
                return XmlConvert.ToBoolean(text);
            }

            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
