using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
  /// <summary>
  /// Represents a named table
  /// </summary>
  [Serializable]
  public class NamedTable : NamedXmlElement
  {
    #region Constructors

    /// <summary>
    /// This overridden constructor creates a new <c>NamedTable</c> class <br></br>
    /// </summary>
    /// <param name="elementName"> The name of the xml-Element.</param>
    public NamedTable(string elementName) :
      base(elementName) { }

    /// <summary>
    /// This overridden constructor creates a new <c>NamedTable</c> class <br></br>
    /// </summary>
    /// <param name="elementName"> The name of the xml-Element.</param>
    /// <param name="attrLabelValue"> The value of the <c>Label</c> attribute.</param>
    public NamedTable(string elementName, string attrLabelValue)
      : base(elementName, attrLabelValue) { }

    /// <summary>
    /// This overridden constructor creates a new <c>NamedTable</c> class <br></br>
    /// </summary>
    /// <param name="elementName"> The name of the xml-Element.</param>
    /// <param name="attrLabelValue"> The value of the <c>Label</c> attribute.</param>
    /// <param name="attrKeyValue"> The value of the <c>Key</c> attribute.</param>
    public NamedTable(string elementName, string attrLabelValue, string attrKeyValue) :
      base(elementName, attrLabelValue, attrKeyValue) { }

    /// <summary>
    /// This overridden constructor creates a new <c>NamedTable</c> class <br></br>
    /// </summary>
    /// <param name="elementName"> The name of the xml-Element.</param>
    /// <param name="attrLabelValue"> The value of the <c>Label</c> attribute.</param>
    /// <param name="attrKeyValue"> The value of the <c>Key</c> attribute.</param>
    /// <param name="attrColumnLabel1"> The value of the <c>Column1Label</c> attribute.</param>
    public NamedTable(string elementName, string attrLabelValue, string attrKeyValue, string attrColumnLabel1)
      : base(elementName, attrLabelValue, attrKeyValue)
    {
      // A null label becomes an empty string so the Column1Label entry is always present, unlike
      // Label and Key, which the base constructor skips when null.
      NOTNULL(ref attrColumnLabel1);
      // addMetaData uses Dictionary.Add, so each column key must be added only once per instance;
      // a second Add with the same key throws.
      addMetaData("Column1Label", attrColumnLabel1);
    }

    /// <summary>
    /// This overridden constructor creates a new <c>NamedTable</c> class <br></br>
    /// </summary>
    /// <param name="elementName"> The name of the xml-Element.</param>
    /// <param name="attrLabelValue"> The value of the <c>Label</c> attribute.</param>
    /// <param name="attrKeyValue"> The value of the <c>Key</c> attribute.</param>
    /// <param name="attrColumnLabel1"> The value of the <c>Column1Label</c> attribute.</param>
    /// <param name="attrColumnLabel2"> The value of the <c>Column2Label</c> attribute.</param>
    public NamedTable(string elementName, string attrLabelValue, string attrKeyValue, string attrColumnLabel1, string attrColumnLabel2)
      : base(elementName, attrLabelValue, attrKeyValue)
    {
      // Both labels are normalised before any entry is added, so a null in either position still
      // yields both Column1Label and Column2Label entries.
      NOTNULL(ref attrColumnLabel1);
      NOTNULL(ref attrColumnLabel2);
      // The order of entries follows the column number, Column1Label first; the keys themselves
      // carry the column position.
      addMetaData("Column1Label", attrColumnLabel1);
      addMetaData("Column2Label", attrColumnLabel2);
    }

    /// <summary>
    /// This overridden constructor creates a new <c>NamedTable</c> class <br></br>
    /// </summary>
    /// <param name="elementName"> The name of the xml-Element.</param>
    /// <param name="attrLabelValue"> The value of the <c>Label</c> attribute.</param>
    /// <param name="attrKeyValue"> The value of the <c>Key</c> attribute.</param>
    /// <param name="attrColumnLabel1"> The value of the <c>Column1Label</c> attribute.</param>
    /// <param name="attrColumnLabel2"> The value of the <c>Column2Label</c> attribute.</param>
    /// <param name="attrColumnLabel3"> The value of the <c>Column3Label</c> attribute.</param>
    public NamedTable(string elementName, string attrLabelValue, string attrKeyValue, string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3)
      : base(elementName, attrLabelValue, attrKeyValue)
    {
      // Null column labels become empty strings, so a three-column table always carries
      // Column1Label to Column3Label.
      NOTNULL(ref attrColumnLabel1);
      NOTNULL(ref attrColumnLabel2);
      NOTNULL(ref attrColumnLabel3);
      // Keys are fixed per position; adding one of them again on the same instance would throw
      // from Dictionary.Add.
      addMetaData("Column1Label", attrColumnLabel1);
      addMetaData("Column2Label", attrColumnLabel2);
      addMetaData("Column3Label", attrColumnLabel3);
    }

    /// <summary>
    /// This overridden constructor creates a new <c>NamedTable</c> class <br></br>
    /// </summary>
    /// <param name="elementName"> The name of the xml-Element.</param>
    /// <param name="attrLabelValue"> The value of the <c>Label</c> attribute.</param>
    /// <param name="attrKeyValue"> The value of the <c>Key</c> attribute.</param>
    /// <param name="attrColumnLabel1"> The value of the <c>Column1Label</c> attribute.</param>
    /// <param name="attrColumnLabel2"> The value of the <c>Column2Label</c> attribute.</param>
    /// <param name="attrColumnLabel3"> The value of the <c>Column3Label</c> attribute.</param>
    /// <param name="attrColumnLabel4"> The value of the <c>Column4Label</c> attribute.</param>
    public NamedTable(string elementName, string attrLabelValue, string attrKeyValue, string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3, string attrColumnLabel4)
      : base(elementName, attrLabelValue, attrKeyValue)
    {
      // Every label is normalised before the entries are added, so all four ColumnNLabel keys
      // exist even when the caller passes null.
      NOTNULL(ref attrColumnLabel1);
      NOTNULL(ref attrColumnLabel2);
      NOTNULL(ref attrColumnLabel3);
      NOTNULL(ref attrColumnLabel4);
      addMetaData("Column1Label", attrColumnLabel1);
      addMetaData("Column2Label", attrColumnLabel2);
      addMetaData("Column3Label", attrColumnLabel3);
      addMetaData("Column4Label", attrColumnLabel4);
    }

    /// <summary>
    /// This overridden constructor creates a new <c>NamedTable</c> class <br></br>
    /// </summary>
    /// <param name="elementName"> The name of the xml-Element.</param>
    /// <param name="attrLabelValue"> The value of the <c>Label</c> attribute.</param>
    /// <param name="attrKeyValue"> The value of the <c>Key</c> attribute.</param>
    /// <param name="attrColumnLabel1"> The value of the <c>Column1Label</c> attribute.</param>
    /// <param name="attrColumnLabel2"> The value of the <c>Column2Label</c> attribute.</param>
    /// <param name="attrColumnLabel3"> The value of the <c>Column3Label</c> attribute.</param>
    /// <param name="attrColumnLabel4"> The value of the <c>Column4Label</c> attribute.</param>
    /// <param name="attrColumnLabel5"> The value of the <c>Column5Label</c> attribute.</param>
    public NamedTable(string elementName, string attrLabelValue, string attrKeyValue, string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3, string attrColumnLabel4, string attrColumnLabel5)
      : base(elementName, attrLabelValue, attrKeyValue)
    {
      // With five labels, Column1Label to Column5Label are always present; null values are stored
      // as empty strings.
      NOTNULL(ref attrColumnLabel1);
      NOTNULL(ref attrColumnLabel2);
      NOTNULL(ref attrColumnLabel3);
      NOTNULL(ref attrColumnLabel4);
      NOTNULL(ref attrColumnLabel5);
      // This is the widest constructor; a sixth column label would need a new overload and a new
      // ColumnNLabel key.
      addMetaData("Column1Label", attrColumnLabel1);
      addMetaData("Column2Label", attrColumnLabel2);
      addMetaData("Column3Label", attrColumnLabel3);
      addMetaData("Column4Label", attrColumnLabel4);
      addMetaData("Column5Label", attrColumnLabel5);
    }
    #endregion

  }//class
}//namespace
