/*
 * Sets which module types the Aquarius system overview shows and builds its device model. The base
 * class receives the core, ARM service, connected-module manager and device communication, and
 * calls GetAquariusDevices with the system devices and connected modules. That method returns a
 * FunctionalTestDevices that has already been initialized.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Functions;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.HomeActivity
{
  /// <summary>
  /// Class for system overview
  /// </summary>
  public class SystemOverview : SystemOverviewBase, ISystemOverview
  {
    /// <summary>
    /// A new list is built on every access, so a caller changing it cannot change what later calls
    /// see; the order given is the order passed on.
    /// </summary>
    protected override List<ModuleType> ModuleTypesToShow => new List<ModuleType>
                                                             {
                                                                 ModuleType.Burette,
                                                                 ModuleType.DDrive,
                                                                 ModuleType.LiquidHandling,
                                                                 ModuleType.DPump,
                                                                 ModuleType.Drawer
                                                             };

    /// <summary>
    /// Connected modules are filtered by the same five types as the system modules.
    /// </summary>
    protected override List<ModuleType> ConnectedModuleTypesToShow => ModuleTypesToShow;

    public SystemOverview(ICore                                                       core,
                          PRIRONOR.Calralio.DSM.Arm.V1.IArmService                             armService,
                          PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected.IConnectedModuleManager
                                                                                      moduleManager,
                          IDeviceCommunication                                        deviceCommunication)
      : base(core, armService, moduleManager, deviceCommunication)
    {
    }

    /// <summary>
    /// Initialize runs before the object is returned, so the caller never gets a
    /// FunctionalTestDevices that has not been initialized.
    /// </summary>
    protected override IAquariusDevices GetAquariusDevices(
      IEnumerable<Device>                   systemDevices,
      Dictionary<ModuleType, IList<IModuleData>> connectedModules,
      IList<ModuleType>                     moduleTypesToShow,
      IList<ModuleType>                     connectedModuleTypesToShow)
    {
      FunctionalTestDevices functionalTestDevices = new FunctionalTestDevices(systemDevices,
                                                                              connectedModules,
                                                                              moduleTypesToShow,
                                                                              connectedModuleTypesToShow);
      functionalTestDevices.Initialize();
      return functionalTestDevices;
    }
  }
}
