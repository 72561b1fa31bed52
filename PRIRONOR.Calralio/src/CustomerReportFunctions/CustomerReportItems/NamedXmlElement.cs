/*
 * Report item that carries an XML element name and optional Label and Key metadata, and reports
 * that name as its class name.
 */
using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
  /// <summary>
  /// Represents a named XML element
  /// </summary>
  [Serializable]
  public class NamedXmlElement : CustomerReportItem
  {
    #region Members

    /// <summary>
    /// XML-Element name
    /// </summary>
    public readonly string ElementName;

    #endregion
    #region Constructors

    /// <summary>
    /// Replaces null with "" through the ref parameter, so callers normalise their arguments in
    /// place.
    /// </summary>
    protected void NOTNULL(ref string ioString)
    {
      if (ioString == null)
        ioString = "";
    }

    /// <summary>
    /// Implicitly runs the protected parameterless base constructor, so id, title and value start
    /// as "".
    /// </summary>
    public NamedXmlElement(string elementName)
    {
      NOTNULL(ref elementName);
      ElementName = elementName;
    }//Contructor

    public NamedXmlElement(string elementName, string attrLabelValue)
    {
      NOTNULL(ref elementName);
      ElementName = elementName;
      // Only null is skipped; an empty label is still stored under "Label".
      if (attrLabelValue != null)
      {
        addMetaData("Label", attrLabelValue);
      }
    }//Constructor

    public NamedXmlElement(string elementName, string attrLabelValue, string attrKeyValue)
    {
      NOTNULL(ref elementName);
      ElementName = elementName;
      if (attrLabelValue != null)
      {
        addMetaData("Label", attrLabelValue);
      }
      // As with the label, an empty key is stored and only null is left out.
      if (attrKeyValue != null)
      {
        addMetaData("Key", attrKeyValue);
      }
    }//Constructor

    #endregion
    #region Methods

    /// <summary>
    /// Gets the class name
    /// </summary>
    public override string getClassName()
    {
      // Returns the element name, for example "TwoColumnTable", rather than the runtime type name.
      return ElementName;
    }
    #endregion
  }
}
