/*
 * Defines the DDrive adjustment checklist as one item, the piston home position adjustment
 * labelled "A)", and gives it a title for display.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive
{
  public class DDriveAdjustmentList : ChecklistBaseTestList, IDDriveAdjustmentList
  {
    #region constructors

    public DDriveAdjustmentList()
    {
      // The first argument is the item number "1" and the third is its visible label "A)"; the
      // options come from the base class's CreateOptions.
      TestList = new []
                 {
                     new ChecklistTestItem("1", AquariusTest.PistonHomePositionAdjustment, "A)",
                                           CreateOptions())
                 };
    }
    #endregion

    public string Title => AquariusText.PerformAdjustment;
  }
}
