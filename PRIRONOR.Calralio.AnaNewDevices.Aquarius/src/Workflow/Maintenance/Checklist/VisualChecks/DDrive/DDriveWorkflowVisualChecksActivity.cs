/*
 * Defines the maintenance workflow step that records visual checks for dDrive modules. It passes
 * the checklist and the device, record and ARM services to the base activity, and names its
 * section "DDriveVisualChecks" with an empty title. Two overrides read the base's ChecklistList:
 * one turns each single-module checklist into a customer report table, and the other folds the
 * checked option of every item into one ExecutorResult.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.DDrive
{
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DDrive;
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
  using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
  using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
  using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
  using PRIRONOR.Calralio.Activity.Checklist;
  using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
  using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
  using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
  using PRIRONOR.Calralio.DSM.Arm.V1;
  using PRIRONOR.Calralio.Record;
  using System.Collections.Generic;
  using System.Linq;

  /// <Summary>DDriveWorkflow activity</Summary>
  public class DDriveWorkflowVisualChecksActivity : AquariusModuleChecklistBaseActivity
  {
    #region public properties

    /// <Summary>
    /// Gets the display Name of this Workflow step
    /// </Summary>
    public override string Name => AquariusText.DDriveVisualChecksTitle;

    /// <Summary>
    /// The module type
    /// </Summary>
    public override ModuleType ModuleType => ModuleType.dDrive;

    /// <summary>
    /// ID of the checklist section
    /// </summary>
    protected override string SectionId => "DDriveVisualChecks";

    /// <summary>
    /// title of the checklist
    /// </summary>
    protected override string SectionTitle => string.Empty;
    #endregion

    #region c'tor

    /// <Summary>
    /// Initializes a new instance of the DDriveWorkflowVisualChecksActivity class.
    /// </Summary>
    /// <param name="checklist">the checklist</param>
    /// <param name="core">the core interface</param>
    /// <param name="deviceCommunication">communication to the device</param>
    /// <param name="moduleManager">the fd mudule manager</param>
    /// <param name="recordService">the record service</param>
    /// <param name="armService">The ARM service</param>
    public DDriveWorkflowVisualChecksActivity(IDDriveVisualChecksList checklist, ICore core, IDeviceCommunication deviceCommunication,
        IFunctionalTestDefinedModuleManager moduleManager, IRecordService recordService, IArmService armService)
        : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
    {}

    #endregion

    #region protected methods

    /// <summary>
    /// Returns the needed Tables for the CustomerReport generation.
    /// </summary>
    /// <returns>list of tables</returns>
    protected override IEnumerable<ICustomerReportItem> GetChecklistTablesForCustomerReportItems()
    {
      var resultlist = new List<ICustomerReportItem>();

      // One table is built per checklist, in ChecklistList order, and each table is added even
      // when none of its items yields a row.
      foreach (var singleChecklist in this.ChecklistList)
      {
        // The cast requires every checklist to be an ISingleModuleChecklist; the module serial
        // number, the checklist title and the two report column titles become the table header.
        var table = TableBuilder.createTable(((ISingleModuleChecklist)singleChecklist).ModuleData.SerialNumber, singleChecklist.Title, singleChecklist.Column1TitleForReport, singleChecklist.Column2TitleForReport);
        foreach (var antwort in singleChecklist.Checklist)
        {
          // Items with no options carry no answer and are skipped.
          if (antwort.Options.Any())
          {
            // The row holds two empty cells, the item text and the name of the first checked
            // option; First throws when an item with options has none checked.
            TableBuilder.addDataRowToTable((Table)table, string.Empty, string.Empty, antwort.Text, antwort.Options.First(option => option.IsChecked).Name);
          }
        }
        resultlist.Add(table);
      }
      return resultlist;
    }

    /// <summary>
    /// Ranks across all items of all checklists: Failed beats Aborted, which beats Passed, and
    /// NotApplicable remains otherwise. For example, one item answered Passed and another Aborted
    /// gives Aborted.
    /// </summary>
    protected override ExecutorResult GetExecutorResult()
    {
      // With no checklist options at all, the step counts as Aborted.
      if (this.ChecklistOptions.Any())
      {
        // Single requires each item to have exactly one checked option; zero or several make it
        // throw.
        if (this.ChecklistList.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.Failed)))
        {
          return ExecutorResult.Failed;
        }
        else if (this.ChecklistList.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.Aborted)))
        {
          return ExecutorResult.Aborted;
        }
        else if (this.ChecklistList.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.Passed)))
        {
          return ExecutorResult.Passed;
        }
        else
        {
          // Reached when no checked option maps to Failed, Aborted or Passed, or when the
          // checklists hold no items.
          return ExecutorResult.NotApplicable;
        }
      }

      return ExecutorResult.Aborted;
    }
    #endregion
  }
}
