using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data
{
    /// <summary>
    /// The PDK data type "decfloat": a decimal number as the instrument exchanges it. The default
    /// value holds no number (DecimalValue is null) and is written as an empty element; a number is
    /// written with the invariant culture, e.g. "94.980", keeping its trailing zeros.
    /// </summary>
    [Serializable]
    public struct decfloat : IXmlSerializable
    {
        private decimal? _value;

        public decfloat(decimal value)
        {
            _value = value;
        }

        public decimal? DecimalValue => _value;

        public static explicit operator decfloat(decimal value)
        {
            return new decfloat(value);
        }

        public override string ToString()
        {
            return _value?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// Empty text gives the value without a number; other text must be an invariant decimal.
        /// </summary>
        public static decfloat Parse(string text)
        {
            return string.IsNullOrWhiteSpace(text)
                ? new decfloat()
                : new decfloat(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            _value = Parse(reader.ReadElementContentAsString())._value;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(ToString());
        }
    }
}
