using System;
using System.IO;
using System.Xml.Xsl;
using System.Collections.Generic;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportGenerators.StdSerializer;

namespace PRIRONOR.Calralio.CustomerReportFunctions.Interfaces
{
    /// <summary>
    /// Tells the report reader how to read an item's value string.
    /// </summary>
    public enum EValueType
    {
        /// <summary>
        /// Zero means there is no value.
        /// </summary>
        Empty = 0,
        /// <summary>
        /// Type not known.
        /// </summary>
        Unknown,
        /// <summary>
        /// Plain text.
        /// </summary>
        Text,
        /// <summary>
        /// Decimal number.
        /// </summary>
        DezNumber,
        /// <summary>
        /// Integer number.
        /// </summary>
        IntNumber,
        /// <summary>
        /// Weight in grams.
        /// </summary>
        WeightValueInGramm,
        /// <summary>
        /// Date in year-month-day order.
        /// </summary>
        DateYyyyMmDd,
        /// <summary>
        /// The key half of a key/value pair.
        /// </summary>
        KeyValueKey,
        /// <summary>
        /// The value half of a key/value pair.
        /// </summary>
        KeyValueValue,
        TextKey, // to make the value a translateable key - value is resolved by the report reader
        // Names the parts use for the same types.
        String = Text, et_string = Text, et_UTF8String = Text, ProZedKey = Text,
        Int = IntNumber, Numeric = IntNumber, Undefined = Unknown
    } // end enum

    /// <summary>
    /// The main report
    /// </summary>
    public interface ICustomerReport : ICustomerReportItem
    {
        // Each item can be added to an own block.
        // the Serializer decides where the items are placed
        // Header - Footer
        // frontpage
        // Main Content - Main Footer
        // Lastpage

        // add items to the single pages

        void addItemToMetaData(ICustomerReportItem item);

        /// <summary>
        /// Adds the item to the front page header.
        /// </summary>
        void addItemToFrontPageHeader(ICustomerReportItem item);

        /// <summary>
        /// Adds the item to the front page body.
        /// </summary>
        void addItemToFrontPage(ICustomerReportItem item);

        /// <summary>
        /// Adds the item to the front page footer.
        /// </summary>
        void addItemToFrontPageFooter(ICustomerReportItem item);

        /// <summary>
        /// Adds the item to the main content header.
        /// </summary>
        void addItemToMainContentHeader(ICustomerReportItem item);

        /// <summary>
        /// Adds the item to the main content.
        /// </summary>
        void addItemToMainContent(ICustomerReportItem item);

        /// <summary>
        /// Adds the item to the main content footer.
        /// </summary>
        void addItemToMainContentFooter(ICustomerReportItem item);

        /// <summary>
        /// Adds the item to the last page header.
        /// </summary>
        void addItemToLastPageHeader(ICustomerReportItem item);

        /// <summary>
        /// Adds the item to the last page body.
        /// </summary>
        void addItemToLastPage(ICustomerReportItem item);
        
        /// <summary>
        /// Adds the item to the last page footer.
        /// </summary>
        void addItemToLastPageFooter(ICustomerReportItem item);

    } // end interface

    /// <summary>
    /// Base Interface for a report Item
    /// </summary>
    public interface ICustomerReportItem
    {
        /// <summary>
        /// Number of direct children; valid indexes for getChild run from 0 to this value minus 1.
        /// </summary>
        int getNoOfChildren();
        /// <summary>
        /// The child is passed by ref, so the implementation may replace the caller's reference.
        /// </summary>
        void addChild(ref ICustomerReportItem inChild);
        /// <summary>
        /// Returns the child at the given index.
        /// </summary>
        ICustomerReportItem getChild(int index);

        /// <summary>
        /// returns child by its id (ItemId), child must not be a grand child! the
        /// function searches a child which has no grand children
        /// </summary>
        /// <param name="ItemId"></param>
        /// <returns>NULL if not found</returns>
        ICustomerReportItem getChildById(string ItemId);

        /// <summary>
        /// Returns the parent item.
        /// </summary>
        ICustomerReportItem getParent();

        /// <summary>
        /// get ItemId for the element,
        /// </summary>
        /// <returns></returns>
        string getItemId();

        /// <summary>
        /// sets ItemId for the element
        /// </summary>
        /// <param name="inItemId"></param>
        void setItemId(string inItemId);

        /// <summary>
        /// Sets the title.
        /// </summary>
        void setTitle(string inTitle);
        /// <summary>
        /// Returns the title.
        /// </summary>
        string getTitle();
        /// <summary>
        /// True when a title is set.
        /// </summary>
        bool hasTitle();
        /// <summary>
        /// True when a value is set.
        /// </summary>
        bool hasValue();
        /// <summary>
        /// True when the item has children.
        /// </summary>
        bool hasChildren();

        /// <summary>
        /// Returns how the value is typed.
        /// </summary>
        EValueType getValueType();
        /// <summary>
        /// Sets how the value is typed.
        /// </summary>
        void setValueType(EValueType inValueType);
        /// <summary>
        /// Returns the value type as text for output.
        /// </summary>
        string getValueTypeAsString();

        /// <summary>
        /// if Title contains a string, use this function to
        /// receive [title such that value]
        /// </summary>
        /// <param name="TitleValueSeperator"></param>
        /// <returns></returns>
        string getTitleAndValueAsOneString(string TitleValueSeperator);

        /// <summary>
        /// Sets the serializer that serialize uses for output.
        /// </summary>
        void setSerializer(IReportItemSerializer ioSerializer);
        /// <summary>
        /// Returns the value string, read as given by getValueType.
        /// </summary>
        string getValue();
        /// <summary>
        /// Sets the value string.
        /// </summary>
        void setValue(string inValue);

        /// <summary>
        /// this function will be called to serialize the data into a stream
        /// </summary>
        /// <param name="Prefix"></param>
        /// <param name="Postfix"></param>
        /// <param name="ioStream"></param>
        /// <returns></returns>
        bool serialize(string Prefix, string Postfix, ref StreamWriter ioStream);

        /// <summary>
        /// Getter for the xml-node names
        /// </summary>
        /// <returns></returns>
        string getClassName();

        /// <summary>
        /// returns metadata dictionary
        /// </summary>
        /// <returns></returns>
        IDictionary<string, string> getMetaData();

        /// <summary>
        /// returns metadata value for the key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        string getMetaDataValue(string key);

        /// <summary>
        /// adds a metadata information
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        void addMetaData(string key, string value);
    } // end interface

    /// <summary>
    /// Writes report items to a stream and reports errors for them.
    /// </summary>
    public interface IReportItemSerializer
    {
        /// <summary>
        /// serialize the customerReportItem.
        /// postfix and prefix are used to handwrite the tags e.g. <report>... 
        /// </summary>
        /// <param name="customerReportItem"></param>
        /// <param name="Prefix"></param>
        /// <param name="Postfix"></param>
        /// <param name="ioStream"></param>
        /// <returns></returns>
        bool serialize(ICustomerReportItem customerReportItem, string Prefix, string Postfix, ref StreamWriter ioStream);

        /// <summary>
        /// Indentation string used in the output.
        /// </summary>
        string getTabulatorString();

        /// <returns>Error String</returns>
        string getErrorString(ICustomerReportItem customerReportItem);
    }
} // end namspace
