/*
 * A DDrive checklist activity: ChecklistTestBaseActivity finds the DDrive modules, runs each
 * checklist item through the method executor and records the results, while this class only fixes
 * the title text id, the module type and the test type. The one connected-module manager fills
 * both module-manager parameters of the base. No manual checklist is passed, so the base's
 * optional manual checklist stays null.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive
{
  /// <summary>
  /// Checklist activity for the piston home position adjustment of the drive module.
  /// </summary>
  public class DDriveAdjustmentActivity : ChecklistTestBaseActivity
  {
    #region constructors

    /// <summary>
    /// Arguments go to the base in its parameter order; functionalTestToolDataList is the only one
    /// here that the base does not reject when null.
    /// </summary>
    public DDriveAdjustmentActivity(IDDriveAdjustmentList             testList,
                                    ICore                             core,
                                    IArmService                       armService,
                                    IDeviceCommunication              deviceCommunication,
                                    IConnectedModuleManager           moduleManager,
                                    IMethodExecutor                   methodExecutor,
                                    IFunctionalTestToolsDataList      functionalTestToolDataList,
                                    IEventNotifier                    eventNotifier,
                                    IRecordService recordService)
      : base(
             testList,
             core,
             armService,
             deviceCommunication,
             moduleManager,
             moduleManager,
             methodExecutor,
             functionalTestToolDataList,
             eventNotifier,
             recordService)
    {
    }
    #endregion

    /// <summary>
    /// Translated by the base's Name and also passed to FinishRecord when the record is closed.
    /// </summary>
    public override string ActivityNameTextId => "Aquarius:PistonHomePositionTitle";

    /// <summary>
    /// Tells the base activity which module type this checklist applies to.
    /// </summary>
    protected override ModuleType ModuleType => ModuleType.dDrive;

    /// <summary>
    /// Finish uses it as the test type of every manual-checklist report section.
    /// </summary>
    protected override AquariusTest TestType => AquariusTest.DDriveAdjustment;
  }
}
