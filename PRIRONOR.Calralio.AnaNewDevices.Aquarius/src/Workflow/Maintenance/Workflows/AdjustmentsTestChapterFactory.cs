/*
 * Builds the adjustments chapter of the maintenance workflow in three ways, each adding the same
 * four adjustment activities in the same order: D sensor, then D drive piston home position,
 * spindle compensation and piston force. One overload adds all four, another attaches results
 * found under fixed string keys in a dictionary of finished results, and the async method adds
 * only the activities whose module type the module manager reports. Every item is created through
 * the inherited GetWorkflowItem together with the chapter it joins.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    using Adjustment = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment;
  public class AdjustmentsTestChapterFactory : AquariusBaseTestChapterFactory, IAdjustmentsTestChapterFactory
  {
    #region Fields

    /// <summary>
    /// Used only by CreateTestChapterFromDefinedModules, which initializes it before asking for
    /// module names.
    /// </summary>
    private readonly IFunctionalTestDefinedModuleManager _moduleManager;

    #endregion

    #region Constructor

    public AdjustmentsTestChapterFactory(IActivityFactory activityFactory,
      IFunctionalTestDefinedModuleManager moduleManager) : base(activityFactory)
    {
      _moduleManager = moduleManager;
    }

    #endregion

    #region Methods

    /// <summary>
    /// All four items are added whatever modules are fitted, in the order the other two methods
    /// also keep.
    /// </summary>
    public override Chapter CreateTestChapter(TestChapterType testChapterType)
    {
      var chapter = new AquariusMaintenanceChapter {Name = AquariusText.AdjustmentsTitle};

      chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DSensor.Workflow.DSensorAdjustmentActivity), chapter));
      chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DDrive.PistonHomePosition.Workflow.DDriveAdjustmentActivity),
        chapter));
      chapter.AddItem(GetWorkflowItem(
        typeof(Adjustment.DDrive.SpindleCompensation.Workflow.SpindleCompensationAdjustmentActivity), chapter));
      chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DDrive.PistonForce.Workflow.PistonForceAdjustmentActivity),
        chapter));

      return chapter;
    }

    /// <summary>
    /// Each activity is looked up under its own key; a hit builds the item with false and the
    /// stored result, a miss builds the same default item as the other overload. For example, a
    /// dictionary holding only "DDrive Adj" gives the second item its result and leaves the other
    /// three default. Keys match by string equality, so a differently spelled key counts as a miss;
    /// a null dictionary throws.
    /// </summary>
    public override Chapter CreateTestChapter(System.Collections.Generic.Dictionary<object, ExecutorResult> finishedResults)
    {
      var chapter = new AquariusMaintenanceChapter {IsFilteredList = false, Name = AquariusText.AdjustmentsTitle};

      // Shared by all four lookups; each TryGetValue overwrites it, and it is read only in the
      // branch where the key was found.
      ExecutorResult result;

      if (finishedResults.TryGetValue("DSens Adj", out result))
      {
        chapter.AddItem (GetWorkflowItem (typeof (Adjustment.DSensor.Workflow.DSensorAdjustmentActivity), chapter, false, result));
      }
      else
      {
        chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DSensor.Workflow.DSensorAdjustmentActivity), chapter));
      }

      if (finishedResults.TryGetValue("DDrive Adj", out result))
      {
        chapter.AddItem (GetWorkflowItem (typeof (Adjustment.DDrive.PistonHomePosition.Workflow.DDriveAdjustmentActivity), chapter, false, result));
      }
      else
      {
        chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DDrive.PistonHomePosition.Workflow.DDriveAdjustmentActivity), chapter));
      }

      if (finishedResults.TryGetValue("SpindleComp Adj", out result))
      {
        chapter.AddItem (GetWorkflowItem (typeof (Adjustment.DDrive.SpindleCompensation.Workflow.SpindleCompensationAdjustmentActivity), chapter, false, result));
      }
      else
      {
        chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DDrive.SpindleCompensation.Workflow.SpindleCompensationAdjustmentActivity), chapter));
      }

      if (finishedResults.TryGetValue("PistonForce Adj", out result))
      {
        chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DDrive.PistonForce.Workflow.PistonForceAdjustmentActivity), chapter, false, result));
      }
      else
      {
        chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DDrive.PistonForce.Workflow.PistonForceAdjustmentActivity), chapter));
      }

      return chapter;
    }

    public async Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken)
    {
      // Awaited before any query, so the manager is ready when module names are requested.
      await _moduleManager.Initialize(cancellationToken);

      var chapter = new AquariusMaintenanceChapter();
      chapter.Name = AquariusText.AdjustmentsTitle;


      var moduleNames =
        await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dSens, cancellationToken);
      // Only presence matters: one or more dSens entries add the single D sensor item, none adds
      // nothing.
      if (moduleNames.Any())
      {
        chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DSensor.Workflow.DSensorAdjustmentActivity), chapter));
      }

      moduleNames =
        await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dDrive, cancellationToken);
      // One dDrive check gates all three drive adjustments; with no modules of either type the
      // chapter comes back empty.
      if (moduleNames.Any())
      {
        chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DDrive.PistonHomePosition.Workflow.DDriveAdjustmentActivity),
          chapter));
        chapter.AddItem(GetWorkflowItem(
          typeof(Adjustment.DDrive.SpindleCompensation.Workflow.SpindleCompensationAdjustmentActivity), chapter));
        chapter.AddItem(GetWorkflowItem(typeof(Adjustment.DDrive.PistonForce.Workflow.PistonForceAdjustmentActivity),
          chapter));
      }

      return chapter;
    }

    #endregion
  }
}
