using System;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
  /// <summary>
  /// Represents a table section.
  /// </summary>
  [Serializable]
  public class Section : CustomerReportItem
  {
    #region Constructors

    /// <summary>
    /// This overridden constructor creates a new <c>Section</c> with the given item id,
    /// title and a empty value on creation.
    /// </summary>
    /// <param name="InItemId">The id of the created item.</param>
    /// <param name="inTitle">The title value of a new <c>Section</c>.</param>
    public Section(string InItemId, string inTitle)
      : base(InItemId, inTitle) { }

    /// <summary>
    /// This overridden constructor creates a new <c>Section</c> with the given item id,
    /// title and value on creation.
    /// </summary>
    /// <param name="InItemId">The id of the created item.</param>
    /// <param name="inTitle">The title value of a new <c>Section</c>.</param>
    /// <param name="inValue">The value of a new <c>Section</c>.</param>
    public Section(string InItemId, string inTitle, string inValue)
      : base(InItemId, inTitle, inValue) { }

    /// <summary>
    /// This overridden constructor creates a new <c>Section</c> with the given item id,
    /// title and parameters on creation.
    /// </summary>
    /// <param name="InItemId">The id of the created item.</param>
    /// <param name="inTitle">The title value of a new <c>Section</c>.</param>
    /// <param name="inLabel">The Label value of a new <c>Section</c>.</param>
    /// <param name="inKey">The Key value of a new <c>Section</c>.</param>
    /// <param name="inNotStandard">The NotStandard value of a new <c>Section</c>.</param>
    public Section(string InItemId, string inTitle, string inLabel, string inKey, string inNotStandard)
      : base(InItemId, inTitle)
    {
      // Null arguments add no entry; empty strings still add one.
      if (inLabel != null)
      {
        addMetaData("Label", inLabel);
      }
      if (inKey != null)
      {
        addMetaData("Key", inKey);
      }
      if (inNotStandard != null)
      {
        // NotStandard is set only by this constructor, and only when the argument is non-null.
        addMetaData("NotStandard", inNotStandard);
      }

    }
    #endregion Constructors
  }//class
}
