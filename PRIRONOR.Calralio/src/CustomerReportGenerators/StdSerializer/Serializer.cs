/*
 * Defines the per-node writers that a report item calls to put itself into a text stream.
 * NullSerializer writes nothing and holds console logging, LineSerializer writes one text line per
 * item and recurses, ChildOnlySerializer skips the item but writes its children, and the XML
 * serializers write nested elements. Recursion goes through child.serialize, so each child is
 * written by the serializer assigned to it, not by the caller's. Prefix carries the indentation
 * and grows by getTabulatorString per nesting level.
 */
using System;
using System.IO;
using System.Security;
using System.Collections.Generic;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;


namespace PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer
{
    /// <summary>
    /// Base of the serializers here: it writes nothing, does not descend into children, and returns
    /// true, so an item given it hides itself and its whole subtree.
    /// </summary>
    [System.Serializable]
    public class NullSerializer : IReportItemSerializer
    {
        /// <summary>
        /// Static, so the log level range and on switch are shared by every serializer instance.
        /// </summary>
        private static eLogMsgType LoggerConfigMsgLevelMax = eLogMsgType.Error;
        private static eLogMsgType LoggerConfigMsgLevelMin = eLogMsgType.Info;
        private static bool isLoggerOn = true;

        public virtual bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            return true;
        }

        public virtual string getTabulatorString()
        {
            return "";
        }
        public virtual string getErrorString(ICustomerReportItem customerReportItem)
        {
            return "";
        }

        protected virtual void writeLog(eLogMsgType MsgType, string Msg)
        {
            writeLog(MsgType, "", Msg, "");
        }

        protected virtual void writeLog(eLogMsgType MsgType, string MsgPrefix, string Msg, string MsgPostFix)
        {
            // A message is printed only when its type lies between Info and Error inclusive in the
            // enum's order.
            if ((isLoggerOn) && (MsgType <= LoggerConfigMsgLevelMax) && (MsgType >= LoggerConfigMsgLevelMin))
            {
                string TypeMsg;

                switch (MsgType)
                {
                    case eLogMsgType.Info:
                        // Each tag starts with the runtime type name, so a subclass logs as
                        // itself, for example XMLSerializer-ERROR: .
                        TypeMsg = GetType().Name + "-INFO: ";
                        break;
                    case eLogMsgType.ExcludeInfo:
                        TypeMsg = GetType().Name + "-INFO EXCLUDE: ";
                        break;
                    case eLogMsgType.Warning:
                        TypeMsg = GetType().Name + "-WARNING: ";
                        break;
                    case eLogMsgType.Error:
                        TypeMsg = GetType().Name + "-ERROR: ";
                        break;
                    default:
                        TypeMsg = GetType().Name + ": ";
                        break;
                }
                System.Console.WriteLine(MsgPrefix + TypeMsg + Msg + MsgPostFix);
            }
        }
    }

    /// <summary>
    /// Writes a text line for the item and then its children one tabulator deeper.
    /// </summary>
    [System.Serializable]
    public class LineSerializer : NullSerializer
    {
        private string tabulator;

        public LineSerializer()
        {
            tabulator = " | ---";
        }

        public override bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            // The line is the prefix, a space, the class name, then the ID, Title and Value
            // labels; values are written as returned, without escaping.
            ioStream.WriteLine(Prefix + " " + customerReportItem.getClassName() + " ID: " + customerReportItem.getItemId() + " Title: " + customerReportItem.getTitle() + " Value: " + customerReportItem.getValue());
            int NumKids = customerReportItem.getNoOfChildren();
            // With the default tabulator, a root at an empty prefix puts its children at " | ---"
            // and its grandchildren at " | --- | ---".
            string kidsPrefix = Prefix + getTabulatorString();
            for (int i = 0; i < NumKids; ++i)
            {
                ICustomerReportItem child = customerReportItem.getChild(i);
                if (child != null)
                {
                    // The child writes itself through its own serializer, which may hide it or
                    // pass straight to its children.
                    child.serialize(kidsPrefix, "", ref ioStream);
                }
                else
                {
                    // A null child leaves an error line in its place and the loop goes on with the
                    // next index.
                    ioStream.WriteLine(kidsPrefix + " ERROR: No child exist with Index " + i);
                }
            }
            return true;
        }

        protected string GetMetaDataValue(ICustomerReportItem customerReportItem, string Key)
        {
            return "";
        }

        protected string GetReportItemClassName(ICustomerReportItem customerReportItem)
        {
            return customerReportItem.GetType().Name;
        }

        public override string getTabulatorString()
        {
            return tabulator;
        }

        /// <summary>
        /// Lets subclasses change the indent unit, as XMLSerializer does with two spaces.
        /// </summary>
        protected void setTabulatorString(string tab)
        {
            tabulator = tab;
        }

        /// <summary>
        /// Returned to SerializerDelegator when it falls back to this serializer for an item with
        /// no registered serializer.
        /// </summary>
        public override string getErrorString(ICustomerReportItem customerReportItem)
        {
            return "LineSerializer Error: " + customerReportItem.getClassName() + " maybe not correct serialized!";
        }

    }

    /// <summary>
    /// Skips the item's own output and writes only its children, keeping the given prefix so they
    /// sit at the level the hidden item would have had.
    /// </summary>
    public class ChildOnlySerializer : NullSerializer
    {
        public override string getErrorString(ICustomerReportItem customerReportItem)
        {
            return "";
        }

        public override bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            int NumKids = customerReportItem.getNoOfChildren();
            for (int i = 0; i < NumKids; ++i)
            {
                ICustomerReportItem child = customerReportItem.getChild(i);
                if (child != null)
                {
                    child.serialize(Prefix, "", ref ioStream);
                }
                else
                {
                    // The error note is an XML comment, so it stays valid inside XML output.
                    ioStream.WriteLine(Prefix + "<!-- ERROR: No child exist with Index " + i + "-->");
                }
            }
            return true;
        }

        public override string getTabulatorString()
        {
            // Empty, so a delegator forwarding to this serializer adds no indentation.
            return "";
        }
    }
    
    /// <summary>
    /// XML output that also writes metadata attributes with empty values, for example note="".
    /// </summary>
    [System.Serializable]
    public class XMLProSerializer : XMLSerializer
    {
        public XMLProSerializer()
            : base(true)
        {
        }

    }

    [System.Serializable]
    public class XMLSerializer : LineSerializer
    {
        /// <summary>
        /// Two spaces per nesting level.
        /// </summary>
        public const string XmlTabulatorString = "  ";
        /// <summary>
        /// Metadata values shorter than this are left out: 1 drops empty values, 0 keeps them.
        /// </summary>
        protected readonly int MinAttributValueLengh;

        public XMLSerializer() :
            base()
        {
            MinAttributValueLengh = 1;
            setTabulatorString(XmlTabulatorString);
        }

        public XMLSerializer(bool addEmptyAttributes)
            : base()
        {
            if (addEmptyAttributes)
                MinAttributValueLengh = 0;
            else
                MinAttributValueLengh = 1;
            setTabulatorString(XmlTabulatorString);
        }

        /// <summary>
        /// Chooses one of three shapes. An item with children or a title becomes a start tag,
        /// nested Title, Value and child elements, and an end tag; one with only a value becomes
        /// one line with the value as text; one with neither becomes a self-closing tag.
        /// </summary>
        override public bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            if (customerReportItem.hasChildren() || hasTitle(customerReportItem))
            {
                writeMultiLineElement(customerReportItem, Prefix, Postfix, ref ioStream);
            }
            else if (customerReportItem.hasValue())
            {
                writeSingleLineElement(customerReportItem, Prefix, Postfix, ref ioStream);
            }
            else
            {
                writeSingleTagElement(customerReportItem, Prefix, Postfix, ref ioStream);
            }
            return true;
        }

        protected virtual void writeSingleTagElement(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            // No type attribute here, because there is no value to describe.
            ioStream.WriteLine(Prefix + "<" + getElementName(customerReportItem) + getAttributeListClassElement(customerReportItem, false) + " />");
        }

        /// <summary>
        /// In this shape the value type goes on the element's own tag, since no separate Value
        /// element is written.
        /// </summary>
        protected virtual void writeSingleLineElement(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            // Values, titles and metadata attribute values are XML-escaped, so characters such as
            // < or & in them stay text.
            ioStream.WriteLine(Prefix + "<" + getElementName(customerReportItem) + getAttributeListClassElement(customerReportItem, true) + ">" + SecurityElement.Escape(customerReportItem.getValue()) + "</" + getElementName(customerReportItem) + ">");
        }

        protected virtual void writeMultiLineElement(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            writeStartTag(customerReportItem, Prefix, Postfix, ref ioStream);
            string kidsPrefix = Prefix + getTabulatorString();
            // Title and Value come before the children, one tabulator deeper than the start tag.
            writeTitleElement(customerReportItem, kidsPrefix, Postfix, ref ioStream);
            writeValueElement(customerReportItem, kidsPrefix, Postfix, ref ioStream);
            int NumKids = customerReportItem.getNoOfChildren();
            for (int i = 0; i < NumKids; ++i)
            {
                ICustomerReportItem child = customerReportItem.getChild(i);
                if (child != null)
                {
                    child.serialize(kidsPrefix, "", ref ioStream);
                }
                else
                {
                    ioStream.WriteLine(kidsPrefix + "<!-- ERROR: No child exist with Index " + i + "-->");
                }
            }
            writeEndTag(customerReportItem, Prefix, Postfix, ref ioStream);
        }

        protected virtual void writeTitleElement(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            if (hasTitle(customerReportItem))
            {
                ioStream.WriteLine(Prefix + "<Title>" + SecurityElement.Escape(customerReportItem.getTitle()) + "</Title>");
            }
        }

        protected virtual void writeValueElement(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            if (customerReportItem.hasValue())
            {
                // In the multi-line shape the type attribute sits on this Value element instead of
                // on the item's tag.
                ioStream.WriteLine(Prefix + "<Value" + getAttributeListForValueElement(customerReportItem) + ">" + SecurityElement.Escape(customerReportItem.getValue()) + "</Value>");
            }
        }

        protected virtual void writeStartTag(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            ioStream.WriteLine(Prefix + "<" + getElementName(customerReportItem) + getAttributeListClassElement(customerReportItem, false) + ">");
        }

        protected virtual void writeEndTag(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            ioStream.WriteLine(Prefix + "</" + getElementName(customerReportItem) + ">");
        }

        protected virtual string getAttributeListForValueElement(ICustomerReportItem customerReportItem)
        {
            string AttributeList = "";

            EValueType ValueType = customerReportItem.getValueType();
            // Empty and Unknown types give no type attribute at all.
            if ((ValueType != EValueType.Empty) && (ValueType != EValueType.Unknown))
            {
                AttributeList = " type=\"" + EValueTypeStringConverter.convertToStdString(ValueType) + "\"";
            }
            return AttributeList;
        }

        /// <summary>
        /// Builds the ID, then the type if asked, then the metadata attributes in the order the
        /// dictionary enumerates them. For example, ID 7 with metadata unit kg and an empty note
        /// gives ID="7" unit="kg" from XMLSerializer, and XMLProSerializer adds note="".
        /// </summary>
        protected virtual string getAttributeListClassElement(ICustomerReportItem customerReportItem, bool inclAttributeType)
        {
            string AttributeList = "";

            string AttributeId = "ID";
            string ItemId = customerReportItem.getItemId();
            // An empty ID gives no ID attribute.
            if (ItemId.Length > 0)
            {
                AttributeList = " " + AttributeId + "=\"" + ItemId + "\"";
            }

            if (inclAttributeType == true)
            {
                AttributeList = AttributeList + getAttributeListForValueElement(customerReportItem);
            }

            IDictionary<string, string> MDDictionary = customerReportItem.getMetaData();
            foreach (KeyValuePair<string, string> entry in MDDictionary)
            {
                // Metadata keys become attribute names directly, so each key must be a valid XML
                // name; the values are XML-escaped.
                if (entry.Value.Length >= MinAttributValueLengh)
                    if (isAttributeSupported(entry.Key))
                    {
                        AttributeList = AttributeList + " " + entry.Key + "=\"" + SecurityElement.Escape(entry.Value) + "\"";
                    }

            }
            return AttributeList;
        }

        /// <summary>
        /// The class name doubles as the element name, and the end tag uses the same call, so start
        /// and end tags match.
        /// </summary>
        protected virtual string getElementName(ICustomerReportItem customerReportItem)
        {
            return customerReportItem.getClassName();
        }

        protected virtual bool hasTitle(ICustomerReportItem customerReportItem)
        {
            return customerReportItem.hasTitle();
        }

        protected virtual bool isAttributeSupported(string key)
        {
            // By default all attributes are supported, but for derived classes this function
            // can be overruled to only add whitelisted attributes
            return true;
        }

        /// <summary>
        /// An XML comment, so SerializerDelegator can write it ahead of the element without
        /// breaking the document.
        /// </summary>
        public override string getErrorString(ICustomerReportItem customerReportItem)
        {
            return "<!-- ERROR: couldn't create the XML element correct for " + customerReportItem.getClassName() + " element -->";
        }



    }


}
