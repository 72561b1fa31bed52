/*
 * Picks a serializer for each report item by key and hands the item to it. The key is the class
 * name unless a subclass overrides getKeyFromItem. Subclasses register serializers with
 * addSerializer. An item whose key is not registered goes to the default serializer, after that
 * serializer's error string, if it has one, has been written.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;


namespace PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer
{
    public abstract class SerializerDelegator : NullSerializer
    {
        /// <summary>
        /// Keyed by the value of getKeyFromItem; a registered serializer takes precedence over the
        /// default.
        /// </summary>
        private IDictionary<string, IReportItemSerializer> m_SerializerDictionary;
        private IReportItemSerializer m_DefaultSerializer;

        protected SerializerDelegator(IReportItemSerializer DefaultSerializer)
        {
            m_SerializerDictionary = new Dictionary<string, IReportItemSerializer>();
            m_DefaultSerializer = DefaultSerializer;
        }

        protected void addSerializer(string key, IReportItemSerializer serializer)
        {
            // Dictionary.Add throws ArgumentException if the key is already registered.
            m_SerializerDictionary.Add(key, serializer);
        }

        protected virtual string getKeyFromItem(ICustomerReportItem customerReportItem)
        {
            return customerReportItem.getClassName();
        }

        protected virtual bool hasSerializer(string key)
        {
            return m_SerializerDictionary.ContainsKey(key);
        }

        protected virtual IReportItemSerializer getSerializer(string key)
        {
            IReportItemSerializer serializer;
            if (m_SerializerDictionary.TryGetValue(key, out serializer))
            {
                return serializer;
            }
            else
            {
                return m_DefaultSerializer;

            }
        }

        override public bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            string key = getKeyFromItem(customerReportItem);

            bool hasSerializerObject = hasSerializer(key);

            IReportItemSerializer serializer = getSerializer(key);
            // The fallback is announced in the stream: with an XML default this is an XML comment,
            // and with a child-only default nothing is written.
            if (hasSerializerObject == false)
            {
                string ErrorString = serializer.getErrorString(customerReportItem);
                if (ErrorString.Length > 0)
                {
                    ioStream.WriteLine(Postfix + ErrorString);
                }
            }
            // Any exception from the chosen serializer becomes false; lines written before it stay
            // in the stream.
            try
            {
                return serializer.serialize(customerReportItem, Prefix, Postfix, ref ioStream);
            }
            catch (System.Exception)
            {
                return false; 
            }
        }

        public override string getErrorString(ICustomerReportItem customerReportItem)
        {
             return m_DefaultSerializer.getErrorString(customerReportItem);
        }
     
        public override string getTabulatorString()
        {
            // Indentation comes from the default serializer, not from the one chosen for each
            // item.
            return m_DefaultSerializer.getTabulatorString();
        }
    }


}
