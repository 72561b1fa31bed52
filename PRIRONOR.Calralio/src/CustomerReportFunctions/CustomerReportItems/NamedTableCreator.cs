/*
 * Maps a NamedTableType to its row type and its column count, and builds the NamedTable for it
 * with Label, Key and column-label metadata. Callers pass up to five column labels directly, or
 * pass a list that getStringFromList turns into 1-based positional arguments. Either way, the same
 * switch dispatches to one factory per table type. Each factory gives its element name to the
 * NamedTable constructor that takes exactly as many column labels as the type uses, so any further
 * labels are dropped. None and unknown types yield a null table, and the two picture types are
 * built from fixed texts that ignore the caller's arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems
{
  public class NamedTableCreator
  {
    /// <summary>
    /// Picture tables, None and any value not listed all map to NamedRowType.None, so a None result
    /// does not prove the table type was None.
    /// </summary>
    public static NamedRowType GetNamedRowType(NamedTableType tableType)
    {
      switch (tableType)
      {
        case NamedTableType.None:
          return NamedRowType.None;
        case NamedTableType.OneColumnTable:
          return NamedRowType.OneColumnRow;
        case NamedTableType.OneColumnNoGridTable:
          return NamedRowType.OneColumnNoGridRow;
        case NamedTableType.TwoColumnTable:
          return NamedRowType.TwoColumnRow;
        case NamedTableType.TwoColumnChecklistTable:
          return NamedRowType.TwoColumnChecklistTableRow;
        case NamedTableType.TwoColumnNoGridTable:
          return NamedRowType.TwoColumnNoGridRow;
        case NamedTableType.LabeledTwoColumnsWithSpaceTable:
          return NamedRowType.LabeledTwoColumnsWithSpaceRow;
        case NamedTableType.LabeledTwoColumnsSplittedWithSpaceTable:
          return NamedRowType.LabeledTwoColumnsSplittedWithSpaceRow;
        case NamedTableType.ThreeColumnTable:
          return NamedRowType.ThreeColumnRow;
        case NamedTableType.ThreeColumnNoGridTable:
          return NamedRowType.ThreeColumnNoGridTableRow;
        case NamedTableType.ThreeColumnChecklistTable:
          return NamedRowType.ThreeColumnChecklistRow;
        case NamedTableType.LabeledThreeColumnsTable:
          return NamedRowType.LabeledThreeColumnsRow;
        case NamedTableType.FourColumnTable:
          return NamedRowType.FourColumnRow;
        case NamedTableType.FourColumnNoGridTable:
          return NamedRowType.FourColumnNoGridRow;
        case NamedTableType.LabeledFourColumnsTable:
          return NamedRowType.LabeledFourColumnsRow;
        case NamedTableType.LabeledFourColumnsWithSpaceTable:
          return NamedRowType.LabeledFourColumnsWithSpaceRow;
        case NamedTableType.LabeledFiveColumnsTable:
          return NamedRowType.LabeledFiveColumnsRow;
        case NamedTableType.OnePictureTable:
          return NamedRowType.None;
        case NamedTableType.TwoPictureTable:
          return NamedRowType.None;
        default:
          return NamedRowType.None;
      }
    }

    /// <summary>
    /// Number of columns per table type. LabeledTwoColumnsSplittedWithSpaceTable counts 4, the same
    /// number of labels NamedTable forwards for it. The picture types count 1 and 2 although
    /// GetNamedRowType gives them no row type.
    /// </summary>
    public static int GetNamedOfColums(NamedTableType tableType)
    {
      switch (tableType)
      {
        case NamedTableType.None:
          return 0;
        case NamedTableType.OneColumnTable:
          return 1;
        case NamedTableType.OneColumnNoGridTable:
          return 1;
        case NamedTableType.TwoColumnTable:
          return 2;
        case NamedTableType.TwoColumnChecklistTable:
          return 2;
        case NamedTableType.TwoColumnNoGridTable:
          return 2;
        case NamedTableType.LabeledTwoColumnsWithSpaceTable:
          return 2;
        case NamedTableType.LabeledTwoColumnsSplittedWithSpaceTable:
          return 4;
        case NamedTableType.ThreeColumnTable:
          return 3;
        case NamedTableType.ThreeColumnNoGridTable:
          return 3;
        case NamedTableType.ThreeColumnChecklistTable:
          return 3;
        case NamedTableType.LabeledThreeColumnsTable:
          return 3;
        case NamedTableType.FourColumnTable:
          return 4;
        case NamedTableType.FourColumnNoGridTable:
          return 4;
        case NamedTableType.LabeledFourColumnsTable:
          return 4;
        case NamedTableType.LabeledFourColumnsWithSpaceTable:
          return 4;
        case NamedTableType.LabeledFiveColumnsTable:
          return 5;
        case NamedTableType.OnePictureTable:
          return 1;
        case NamedTableType.TwoPictureTable:
          return 2;
        // Values not listed count zero, the same as None.
        default:
          return 0;
      }
    }

    /// <summary>
    /// Erzeugt einen Namedtable - Tabelleneintrag
    /// </summary>
    public static NamedTable NamedTable(NamedTableType tableType, string attrLabelValue, string attrKeyValue, List<string> attrColumnLabelList)
    {
      // Positions 1 to 5 of the list become the five column labels, and entries past the fifth are
      // ignored. Missing positions arrive as null, which the NamedTable constructors turn into
      // empty strings; the string overload's defaults are empty strings already. Example: the list
      // ["Name", "Qty"] with ThreeColumnTable gives Column1Label "Name", Column2Label "Qty" and
      // Column3Label "".
      return NamedTable(tableType, attrLabelValue, attrKeyValue,
        getStringFromList(attrColumnLabelList, 1),
        getStringFromList(attrColumnLabelList, 2),
        getStringFromList(attrColumnLabelList, 3),
        getStringFromList(attrColumnLabelList, 4),
        getStringFromList(attrColumnLabelList, 5));
    }

    /// <summary>
    /// Lookup is 1-based, so ItemNo 1 returns list[0]. A null list, or an ItemNo below 1 or above
    /// Count, returns null instead of throwing, so a short list just leaves the trailing labels
    /// null.
    /// </summary>
    public static string getStringFromList(List<string> list, int ItemNo)
    {
      if (list == null || 1 > ItemNo)
        return null;
      if(ItemNo > list.Count)
        return null;
      return list[ItemNo - 1];
    }

    /// <summary>
    /// Erzeugt einen Namedtable - Tabelleneintrag
    /// </summary>
    public static NamedTable NamedTable(NamedTableType tableType, string attrLabelValue, string attrKeyValue,
    string attrColumnLabel1, string attrColumnLabel2 = "", string attrColumnLabel3 = "", string attrColumnLabel4 = "",
    string attrColumnLabel5 = "")
    {
      // Forwards only as many column labels as the chosen factory takes; for example,
      // TwoColumnTable drops attrColumnLabel3 to attrColumnLabel5.
      switch (tableType)
      {
        case NamedTableType.None:
          // Callers must handle this null, which is also returned for values not listed.
          return null;
        case NamedTableType.OneColumnTable:
          return OneColumnTable(attrLabelValue, attrKeyValue, attrColumnLabel1);
        case NamedTableType.OneColumnNoGridTable:
          return OneColumnNoGridTable(attrLabelValue, attrKeyValue, attrColumnLabel1);
        case NamedTableType.TwoColumnTable:
          return TwoColumnTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2);
        case NamedTableType.TwoColumnChecklistTable:
          return TwoColumnChecklistTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2);
        case NamedTableType.TwoColumnNoGridTable:
          return TwoColumnNoGridTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2);
        case NamedTableType.LabeledTwoColumnsWithSpaceTable:
          return LabeledTwoColumnsWithSpaceTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2);
        case NamedTableType.LabeledTwoColumnsSplittedWithSpaceTable:
          return LabeledTwoColumnsSplittedWithSpaceTable(attrLabelValue, attrKeyValue, attrColumnLabel1,
          attrColumnLabel2, attrColumnLabel3, attrColumnLabel4);
        case NamedTableType.ThreeColumnTable:
          return ThreeColumnTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2, attrColumnLabel3);
        case NamedTableType.ThreeColumnNoGridTable:
          return ThreeColumnNoGridTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
          attrColumnLabel3);
        case NamedTableType.ThreeColumnChecklistTable:
          return ThreeColumnChecklistTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
          attrColumnLabel3);
        case NamedTableType.LabeledThreeColumnsTable:
          return LabeledThreeColumnsTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
          attrColumnLabel3);
        case NamedTableType.FourColumnTable:
          return FourColumnTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
            attrColumnLabel3, attrColumnLabel4);
        case NamedTableType.FourColumnNoGridTable:
          return FourColumnNoGridTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
            attrColumnLabel3, attrColumnLabel4);
        case NamedTableType.LabeledFourColumnsTable:
          return LabeledFourColumnsTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
          attrColumnLabel3, attrColumnLabel4);
        case NamedTableType.LabeledFourColumnsWithSpaceTable:
          return LabeledFourColumnsWithSpaceTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
          attrColumnLabel3, attrColumnLabel4);
        case NamedTableType.LabeledFiveColumnsTable:
          return LabeledFiveColumnsTable(attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
            attrColumnLabel3, attrColumnLabel4, attrColumnLabel5);
        // Both picture cases ignore label, key and column labels and build their tables from fixed
        // texts.
        case NamedTableType.OnePictureTable:
          return OnePictureTable();
        case NamedTableType.TwoPictureTable:
          return TwoPictureTable();
        default:
          return null;
      }
    }

    #region OneColumnTable

    public static NamedTable OneColumnTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1)
    {
      // The element name equals the table type's enum name and is what
      // NamedXmlElement.getClassName returns. A null label or key is not stored at all, while a
      // null column label is stored as "". Each metadata key is added once here; because
      // addMetaData uses Dictionary.Add, adding the same key again later throws.
      return new NamedTable("OneColumnTable", attrLabelValue, attrKeyValue, attrColumnLabel1);
    }

    #endregion

    #region OneColumnNoGridTable

    public static NamedTable OneColumnNoGridTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1)
    {
      // Same single-column layout of metadata as OneColumnTable; only the element name differs.
      return new NamedTable("OneColumnNoGridTable", attrLabelValue, attrKeyValue, attrColumnLabel1);
    }

    #endregion

    #region TwoColumnTable

    public static NamedTable TwoColumnTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2)
    {
      // Stores Column1Label and Column2Label; the five-label overload reaches this with labels 3
      // to 5 discarded.
      return new NamedTable("TwoColumnTable", attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2);
    }

    #endregion

    #region TwoColumnChecklistTable

    public static NamedTable TwoColumnChecklistTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2)
    {
      // Same two column labels as TwoColumnTable, under the element name
      // "TwoColumnChecklistTable".
      return new NamedTable("TwoColumnChecklistTable", attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2);
    }

    #endregion

    #region TwoColumnNoGridTable

    public static NamedTable TwoColumnNoGridTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2)
    {
      // Same two column labels as TwoColumnTable, under the element name "TwoColumnNoGridTable".
      return new NamedTable("TwoColumnNoGridTable", attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2);
    }

    #endregion

    #region LabeledTwoColumnsWithSpaceTable

    public static NamedTable LabeledTwoColumnsWithSpaceTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2)
    {
      // Two column labels, matching the column count of 2 that GetNamedOfColums gives this type.
      return new NamedTable("LabeledTwoColumnsWithSpaceTable", attrLabelValue, attrKeyValue, attrColumnLabel1,
      attrColumnLabel2);
    }
    #endregion

    #region LabeledTwoColumnsSplittedWithSpaceTable

    public static NamedTable LabeledTwoColumnsSplittedWithSpaceTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3, string attrColumnLabel4)
    {
      // Takes four column labels for a type named as two columns, matching the count of 4 from
      // GetNamedOfColums; Column1Label to Column4Label are stored.
      return new NamedTable("LabeledTwoColumnsSplittedWithSpaceTable", attrLabelValue, attrKeyValue, attrColumnLabel1,
      attrColumnLabel2, attrColumnLabel3, attrColumnLabel4);
    }

    #endregion

    #region ThreeColumnTable

    public static NamedTable ThreeColumnTable(string attrLabelValue, string attrKeyValue, string attrColumnLabel1,
      string attrColumnLabel2, string attrColumnLabel3)
    {
      // Stores Column1Label to Column3Label; the list overload with only two entries leaves
      // Column3Label as "".
      return new NamedTable("ThreeColumnTable", attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
        attrColumnLabel3);
    }

    #endregion

    #region ThreeColumnNoGridTable

    public static NamedTable ThreeColumnNoGridTable(string attrLabelValue, string attrKeyValue, string attrColumnLabel1,
      string attrColumnLabel2, string attrColumnLabel3)
    {
      // Same three column labels as ThreeColumnTable, under the element name
      // "ThreeColumnNoGridTable".
      return new NamedTable("ThreeColumnNoGridTable", attrLabelValue, attrKeyValue, attrColumnLabel1,
      attrColumnLabel2, attrColumnLabel3);
    }

    #endregion

    #region ThreeColumnChecklistTable

    public static NamedTable ThreeColumnChecklistTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3)
    {
      // Same three column labels as ThreeColumnTable, under the element name
      // "ThreeColumnChecklistTable".
      return new NamedTable("ThreeColumnChecklistTable", attrLabelValue, attrKeyValue, attrColumnLabel1,
      attrColumnLabel2, attrColumnLabel3);
    }

    #endregion

    #region LabeledThreeColumnsTable

    public static NamedTable LabeledThreeColumnsTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3)
    {
      // Three column labels, matching the column count of 3 from GetNamedOfColums.
      return new NamedTable("LabeledThreeColumnsTable", attrLabelValue, attrKeyValue, attrColumnLabel1,
      attrColumnLabel2, attrColumnLabel3);
    }

    #endregion

    #region FourColumnTable

    public static NamedTable FourColumnTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3, string attrColumnLabel4)
    {
      // Stores Column1Label to Column4Label through the seven-argument NamedTable constructor.
      return new NamedTable("FourColumnTable", attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
        attrColumnLabel3, attrColumnLabel4);
    }

    #endregion

    #region FourColumnNoGridTable

    public static NamedTable FourColumnNoGridTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3, string attrColumnLabel4)
    {
      // Same four column labels as FourColumnTable, under the element name
      // "FourColumnNoGridTable".
      return new NamedTable("FourColumnNoGridTable", attrLabelValue, attrKeyValue, attrColumnLabel1, attrColumnLabel2,
        attrColumnLabel3, attrColumnLabel4);
    }

    #endregion

    #region LabeledFourColumnsTable

    public static NamedTable LabeledFourColumnsTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3, string attrColumnLabel4)
    {
      // Four column labels, matching the column count of 4 from GetNamedOfColums.
      return new NamedTable("LabeledFourColumnsTable", attrLabelValue, attrKeyValue, attrColumnLabel1,
      attrColumnLabel2, attrColumnLabel3, attrColumnLabel4);
    }

    #endregion

    #region LabeledFourColumnsWithSpaceTable

    public static NamedTable LabeledFourColumnsWithSpaceTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3, string attrColumnLabel4)
    {
      // Four column labels, the same layout as LabeledFourColumnsTable, under its own element
      // name.
      return new NamedTable("LabeledFourColumnsWithSpaceTable", attrLabelValue, attrKeyValue, attrColumnLabel1,
      attrColumnLabel2, attrColumnLabel3, attrColumnLabel4);
    }

    #endregion

    #region LabeledFiveColumnsTable

    public static NamedTable LabeledFiveColumnsTable(string attrLabelValue, string attrKeyValue,
      string attrColumnLabel1, string attrColumnLabel2, string attrColumnLabel3, string attrColumnLabel4,
      string attrColumnLabel5)
    {
      // The only factory that uses all five column labels, Column1Label to Column5Label.
      return new NamedTable("LabeledFiveColumnsTable", attrLabelValue, attrKeyValue, attrColumnLabel1,
      attrColumnLabel2, attrColumnLabel3, attrColumnLabel4, attrColumnLabel5);
    }

    #endregion

    #region OnePictureTable

    public static NamedTable OnePictureTable()
    {
      // Fixed texts: label "One Picture", a key of a single space and one column label "Picture
      // Header". The key is not null, so it is stored.
      return new NamedTable("OnePictureTable", "One Picture", " ", "Picture Header");
    }

    #endregion

    #region TwoPictureTable

    public static NamedTable TwoPictureTable()
    {
      // Uses the three-argument constructor, so no column labels are stored; the label is "Two
      // picture" and the key is a single space.
      return new NamedTable("TwoPictureTable", "Two picture", " ");
    }

    #endregion
  }//class
}//NameSpace
