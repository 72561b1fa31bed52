/*
 * Defines the maintenance workflow step that records visual checks for dSens modules. It forwards
 * the checklist and the device, record and ARM services to the base activity, and uses section
 * "DSensVisualChecks" with an empty title. Working from the base's ChecklistList, one override
 * builds the customer report tables and another combines every item's checked option into a single
 * ExecutorResult.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.DSens
{
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
  using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DSens;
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

  /// <Summary>DSensWorkflow activity</Summary>
  public class DSensWorkflowVisualChecksActivity : AquariusModuleChecklistBaseActivity
  {
    #region public properties

    /// <Summary>
    /// Gets the display Name of this Workflow step
    /// </Summary>
    public override string Name => AquariusText.DSensVisualChecksTitle;

    /// <Summary>
    /// The module type
    /// </Summary>
    public override ModuleType ModuleType => ModuleType.dSens;

    /// <summary>
    /// ID of the checklist section
    /// </summary>
    protected override string SectionId => "DSensVisualChecks";

    /// <summary>
    /// title of the checklist
    /// </summary>
    protected override string SectionTitle => string.Empty;
    #endregion

    #region c'tor

    /// <Summary>
    /// Initializes a new instance of the DSensWorkflowVisualChecksActivity class.
    /// </Summary>
    /// <param name="checklist">the checklist</param>
    /// <param name="core">the core interface</param>
    /// <param name="deviceCommunication">communication to the device</param>
    /// <param name="moduleManager">the fd mudule manager</param>
    /// <param name="recordService">the record service</param>
    /// <param name="armService">The ARM service</param>
    public DSensWorkflowVisualChecksActivity(IDSensVisualChecksList checklist, ICore core, IDeviceCommunication deviceCommunication,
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

      // A table is produced for every checklist, in ChecklistList order, even when no item adds a
      // row to it.
      foreach (var singleChecklist in this.ChecklistList)
      {
        // Every checklist must be an ISingleModuleChecklist for this cast; the table header is
        // built from the module serial number, the title and the two report column titles.
        var table = TableBuilder.createTable(((ISingleModuleChecklist)singleChecklist).ModuleData.SerialNumber, singleChecklist.Title, singleChecklist.Column1TitleForReport, singleChecklist.Column2TitleForReport);
        foreach (var antwort in singleChecklist.Checklist)
        {
          // Items without options hold no answer and are left out of the table.
          if (antwort.Options.Any())
          {
            // The row holds two empty cells, the item text and the name of the first checked
            // option; First throws when no option of such an item is checked.
            TableBuilder.addDataRowToTable((Table)table, string.Empty, string.Empty, antwort.Text, antwort.Options.First(option => option.IsChecked).Name);
          }
        }
        resultlist.Add(table);
      }
      return resultlist;
    }

    /// <summary>
    /// Applies a fixed priority over all items of all checklists: Failed, then Aborted, then
    /// Passed, with NotApplicable last. For example, items answered Passed, Aborted and Passed give
    /// Aborted.
    /// </summary>
    protected override ExecutorResult GetExecutorResult()
    {
      // If there are no checklist options, the result is Aborted.
      if (this.ChecklistOptions.Any())
      {
        // Single demands exactly one checked option per item, throwing on none or on several.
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
          // checklists contain no items.
          return ExecutorResult.NotApplicable;
        }
      }

      return ExecutorResult.Aborted;
    }
    #endregion
  }
}
