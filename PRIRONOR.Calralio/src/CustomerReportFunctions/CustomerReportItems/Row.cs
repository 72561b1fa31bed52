using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
  /// <summary>
  /// Represents a table Row
  /// </summary>
  [Serializable]
  public class Row : CustomerReportItem
  {
    #region Constructors

    /// <summary>
    /// Empty <c>Row</c> for serializer <c>XmlSerializer</c>.
    /// </summary>
    public Row()
      : base() { }

    /// <summary>
    /// This overridden constructor creates a new <c>Row</c> with a empty
    /// title, a empty value and the given item id tag on creation.
    /// </summary>
    /// <param name="InItemId">The id of the created item.</param>
    protected Row(string InItemId)
      : base(InItemId) { }

    /// <summary>
    /// This overridden constructor creates a new <c>Row</c> with the given item id tag
    /// and the given title value.
    /// and a empty item value on creation.
    /// </summary>
    /// <param name="InItemId">The id of the created item.</param>
    /// <param name="inTitle">The title value of a new <c>Row</c>.</param>
    public Row(string InItemId, string inTitle)
      : base(InItemId, inTitle) { }

    /// <summary>
    /// This overridden constructor creates a new <c>Row</c> with the given item id and value.
    /// </summary>
    /// <param name="InItemId">The id of the created item.</param>
    /// <param name="inTitle">The title value of a new <c>Row</c>.</param>
    /// <param name="inValue">The value of a new <c>Row</c>.</param>
    public Row(string InItemId, string inTitle, string inValue)
      : base(InItemId, inTitle, inValue) { }
    #endregion Constructors
  }//class
}
