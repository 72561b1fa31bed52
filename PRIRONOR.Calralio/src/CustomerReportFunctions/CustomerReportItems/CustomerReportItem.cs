using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;


namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
    /// <summary>
    /// CustomerReportItem: Basis für alle Templateelemente
    /// </summary>
    [Serializable]
    public abstract class CustomerReportItem : ICustomerReportItem
    {
        #region Constants
        /// <summary>
        /// Reserved Metadata Keywords
        /// </summary>
        private const string ParentKey = "Ref";
        /// <summary>
        /// BorderKey and ParentKey are reserved metadata names that isMetaDataValid accepts.
        /// </summary>
        public const string BorderKey = "border";
        #endregion Constants

        #region Members

        /// <summary>
        /// Variable for storing the title for the current item
        /// </summary>
        private string m_Title;

        /// <summary>
        /// Variable for storing the value for the current item
        /// </summary>
        private string m_Value;

        /// <summary>
        /// List for storing the children of the current item.
        /// </summary>
        private readonly List<ICustomerReportItem> m_Children;

        /// <summary>
        /// Variable for storing the parent of the current item.
        /// </summary>
        private ICustomerReportItem m_Parent;

        /// <summary>
        /// Variable for storing the unique id of the current item.
        /// </summary>
        private string m_ItemId;

        /// <summary>
        /// This starts as Empty; setValue(int) switches it to IntNumber, while setValue(string)
        /// leaves it unchanged.
        /// </summary>
        private EValueType m_ValueType;

        /// <summary>
        /// MetaData
        /// </summary>
        private readonly IDictionary<string, string> m_ItemMetaData;

        /// <summary>
        /// Xml serializer
        /// </summary>
        private IReportItemSerializer m_Serializer;
        #endregion

        #region Constructors

        /// <summary>
        /// This overridden constructor creates a new <c>Item</c> with a empty
        /// title, a empty value and empty item id tag on creation.
        /// </summary>
        protected CustomerReportItem()
        {
            m_Title = "";
            m_Value = "";
            m_ItemId = "";
            m_Children = new List<ICustomerReportItem>();
            m_Parent = null;
            m_ValueType = EValueType.Empty;
            m_ItemMetaData = new Dictionary<string, string>();
            // A null serializer is set by default so serialize works before setSerializer is
            // called.
            m_Serializer = StdSerializerProvider.getNullSerializer();
        }

        /// <summary>
        /// This overridden constructor creates a new <c>Item</c> with a empty
        /// title and a empty value at creation. You only need to fill an id tag.
        /// </summary>
        /// <param name="InItemId">The id of the created item.</param>
        public CustomerReportItem(string InItemId)
        {
            m_Title = "";
            m_Value = "";
            // The id is stored as given, so it may be null, unlike the parameterless constructor,
            // which uses an empty string.
            m_ItemId = InItemId;
            m_Children = new List<ICustomerReportItem>();
            m_Parent = null;
            m_ValueType = EValueType.Empty;
            m_ItemMetaData = new Dictionary<string, string>();
            m_Serializer = StdSerializerProvider.getNullSerializer();
        }

        /// <summary>
        /// This overridden constructor creates a new <c>Item</c> with a empty
        /// value at creation. 
        /// </summary>
        /// <param name="InItemId">The id of the created item.</param>
        /// <param name="inTitle">The title value of a new <c>Item</c>.</param>
        public CustomerReportItem(string InItemId, string inTitle)
        {
            // A null title is stored as given; hasTitle and getTitleAndValueAsOneString then throw
            // on m_Title.Length or Trim.
            m_Title = inTitle;
            m_Value = "";
            m_ItemId = InItemId;
            m_Children = new List<ICustomerReportItem>();
            m_Parent = null;
            m_ValueType = EValueType.Empty;
            m_ItemMetaData = new Dictionary<string, string>();
            m_Serializer = StdSerializerProvider.getNullSerializer();
        }

        /// <summary>
        /// This overridden constructor creates a new <c>Item</c> with the given
        /// title and value at creation. 
        /// </summary>
        /// <param name="InItemId">The id of the created item.</param>
        /// <param name="inTitle">The title value of a new <c>Item</c>.</param>
        /// <param name="inValue">The value of a new <c>Item</c>.</param>
        public CustomerReportItem(string InItemId, string inTitle, string inValue)
        {
            m_Title = inTitle;
            m_Value = inValue;
            m_ItemId = InItemId;
            m_Children = new List<ICustomerReportItem>();
            m_Parent = null;
            m_ValueType = EValueType.Empty;
            m_ItemMetaData = new Dictionary<string, string>();
            m_Serializer = StdSerializerProvider.getNullSerializer();
        }
        /// <summary>
        /// Object destructor
        /// </summary>
        ~CustomerReportItem()
        {
            // A finalizer only resets managed fields on an object that is already unreachable.
            m_Title = "";
            m_Value = "";
            m_ItemId = "";
            m_Parent = null;
            m_ValueType = EValueType.Empty;
            m_Serializer = null;
        }

        #endregion

        #region General

        /// <summary>
        /// Gets the id of the current item.
        /// </summary>
        /// <returns>The id.</returns>
        public virtual string getItemId()
        {
            return m_ItemId;
        }

        #endregion

        #region Children handling

        /// <summary>
        /// Get the current number of child items.
        /// </summary>
        /// <returns>The current number of childs.</returns>
        public virtual int getNoOfChildren()
        {
            return m_Children.Count;
        }

        /// <summary>
        /// Add a new child to the end of the current list of children.<br></br>
        /// Please note this does not check for a circular reference!
        /// </summary>
        /// <param name="inChild">The new child <c>Item</c> to add.</param>
        public virtual void addChild(ref ICustomerReportItem inChild)
        {
            // A null child is ignored silently.
            if (inChild != null)
            {
                m_Children.Add(inChild);
                // set self as parent to child
                ((CustomerReportItem)inChild).m_Parent = this;
            }
        }

        public void setParent(CustomerReportItem inParent)
        {
            m_Parent = inParent;
        }

        /// <summary>
        /// Get a child at the given index.<br></br>
        /// Can return a null reference.
        /// </summary>
        /// <param name="inIndex">The desire child index.</param>
        /// <returns>Can return a null reference.</returns>
        public virtual ICustomerReportItem getChild(int inIndex)
        {
            // Out-of-range indexes, including negative ones, return null instead of throwing.
            if (m_Children.Count > inIndex && inIndex >= 0)
            {
                return m_Children.ElementAt(inIndex);
            }

            return null;
        }

        /// <summary>
        /// Get a child with the given item id.<br></br>
        /// Can return a null reference.
        /// </summary>
        /// <param name="ItemId">Item id of child.</param>
        /// <returns>Can return a null reference.</returns>
        public virtual ICustomerReportItem getChildById(string ItemId)
        {
            foreach (ICustomerReportItem childItem in m_Children)
            {
                // This uses ordinal string equality and returns the first match, so duplicate ids
                // hide the later children.
                if (childItem.getItemId() == ItemId)
                {
                    return childItem;
                }
            }

            // item isn't in children
            return null;
        }

        /// <summary>
        /// Get the parent of the current item.
        /// </summary>
        /// <returns>The current parent.</returns>
        public ICustomerReportItem getParent()
        {
            return m_Parent;
        }
        #endregion children handling

        #region Getters

        /// <summary>
        /// Get the value of the item.
        /// </summary>
        /// <returns>The current item value.</returns>
        public string getValue()
        {
            return m_Value;
        }

        /// <summary>
        /// Get the title of the item.
        /// </summary>
        /// <returns>The current title value.</returns>
        public string getTitle()
        {
            return m_Title;
        }

        /// <summary>
        /// Für Anzeige im Reportviewer - gibt den Titel und den Value unter Verwendung des Seperators in Einem String zurück
        /// </summary>
        public string getTitleAndValueAsOneString(string TitleValueSeperator)
        {
            // Both parts are trimmed. Title "A" with value "1" and separator ": " gives "A: 1",
            // title only gives "A", and value only gives "1".
            string sTitle = m_Title.Trim();
            string sValue = m_Value.Trim();
            string sReturn;

            if (sTitle.Length > 0)
            {
                if (sValue.Length > 0)
                {
                    sReturn = sTitle + TitleValueSeperator + sValue;
                }
                else
                {
                    sReturn = sTitle;
                }
            }
            else
            {
                sReturn = sValue;
            }

            return sReturn;
        }


        #endregion

        #region Setters

        /// <summary>
        /// Set the item id.
        /// </summary>
        /// <param name="inItemId">A new value for the item id.</param>
        public void setItemId(string inItemId)
        {
            m_ItemId = inItemId;
        }

        /// <summary>
        /// Set the title of the item.
        /// </summary>
        /// <param name="inTitle">A new title of the item.</param>
        public void setTitle(string inTitle)
        {
            m_Title = inTitle;
        }

        /// <summary>
        /// Set the value of the item.
        /// </summary>
        /// <param name="inValue">A new value of the item.</param>
        public void setValue(string inValue)
        {
            m_Value = inValue;
        }

        public EValueType getValueType()
        {
            return m_ValueType;
        }

        public void setValueType(EValueType inValueType)
        {
            m_ValueType = inValueType;
        }

        public string getValueTypeAsString()
        {
            return EValueTypeStringConverter.convertToStdString(m_ValueType);
        }
        #endregion Setters

        #region Serialization

        /// <summary>
        /// Set the serializer kind
        /// </summary>
        public void setSerializer(IReportItemSerializer ioSerializer)
        {
            // A null argument keeps the current serializer, so m_Serializer stays non-null unless
            // the finalizer has run.
            if (ioSerializer != null)
            {
                m_Serializer = ioSerializer;
            }
        }

        /// <summary>
        /// Serialize Object in XML-Stream
        /// </summary>
        /// <param name="Prefix">Prefixstring (only for std serializer)</param>
        /// <param name="ioStream">Writerstream</param>
        public virtual bool serialize(string Prefix, string Postfix, ref StreamWriter ioStream)
        {
            // Writes a warning into the output stream instead of throwing, and reports false.
            if (m_Serializer == null)
            {
                ioStream.WriteLine("WARNING: " + GetType().Name + " Serializer is missing!");
                return false;
            }
            return m_Serializer.serialize(this, Prefix, Postfix, ref ioStream);
        }

        #endregion

        #region Internal Functions

        /// <summary>
        /// Converts a int <c>Value</c> to a string representation.
        /// </summary>
        /// <param name="inValue">The value to convert.</param>
        public void setValue(int inValue)
        {
            // This overload also sets the value type to IntNumber, unlike setValue(string).
            m_Value = inValue.ToString();
            m_ValueType = EValueType.IntNumber;
        }

        public virtual string getClassName()
        {
            return GetType().Name;
        }

        /// <summary>
        /// Tests if the current item has a non empty title.
        /// </summary>
        /// <returns>If the current title value is empty returns false.</returns>
        public virtual bool hasTitle()
        {
            if (0 < m_Title.Length)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests if the current item has a non empty value.
        /// </summary>
        /// <returns>If the current value is empty returns false.</returns>
        public virtual bool hasValue()
        {
            // An empty value still counts as present when the value type is Text.
            if (0 < m_Value.Length)
            {
                return true;
            }
            else if (m_ValueType == EValueType.Text)
                return true;

            return false;
        }

        /// <summary>
        /// Tests if the current item has any children.
        /// </summary>
        /// <returns>If the current item has no children returns false.</returns>
        public virtual bool hasChildren()
        {
            if (0 == getNoOfChildren())
            {
                return false;
            }

            return true;
        }
        public IDictionary<string, string> getMetaData()
        {
            return m_ItemMetaData;
        }

        public string getMetaDataValue(string key)
        {
            // A missing key yields an empty string, so an absent key and a stored empty value
            // cannot be told apart here.
            if (!m_ItemMetaData.TryGetValue(key, out string value))
            {
                value = "";
            }
            return value;
        }

        public void addMetaData(string key, string value)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key; use replaceMetaData to
            // overwrite an entry.
            m_ItemMetaData.Add(key, value);
        }

        protected void replaceMetaData(string key, string value)
        {
            // Null is rejected; an empty string removes the key without adding it again.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (m_ItemMetaData.TryGetValue(key, out string oldValue))
            {
                m_ItemMetaData.Remove(key);
            }
            if (value?.Length != 0)
            {
                m_ItemMetaData.Add(key, value);
            }
        }

        /// <summary>
        /// Only the reserved keys Ref and border count as valid; every other key returns false.
        /// </summary>
        protected virtual bool isMetaDataValid(string key, string value)
        {
            //Metadata reserved for internal purposes
            if (key.Equals(ParentKey))
            {
                return true;
            }
            if (key.Equals(BorderKey))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
