/*
 * System overview limited to the generator electrode: ModuleTypesToShow lists only that type, and
 * ConnectedModuleTypesToShow returns the same list. The define-modules activities of both
 * adjustment and calibration take it through IGeneratorElectrodeFunctionalTestSystemOverview.
 * Core, ARM service, module manager and device communication go unchanged to SystemOverviewBase.
 * GetAquariusDevices turns the device and module data it is given into an initialized
 * SingleModuleFunctionalTestDevices.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.GeneratorElectrode.DefineModules.Data
{
  public class GeneratorElectrodeFunctionalTestSystemOverview : SystemOverviewBase, IGeneratorElectrodeFunctionalTestSystemOverview
  {
    protected override List<ModuleType> ModuleTypesToShow
    {
      // A new list on every read, so a caller that changes the returned list does not affect later
      // reads.
      get { return new List<ModuleType> { ModuleType.GeneratorElectrode }; }
    }

    protected override List<ModuleType> ConnectedModuleTypesToShow
    {
      // Calls the getter above, so it also returns a fresh one-entry list holding only the
      // generator electrode.
      get { return ModuleTypesToShow; }
    }

    public GeneratorElectrodeFunctionalTestSystemOverview(ICore core, IArmService armService, IConnectedModuleManager moduleManager, IDeviceCommunication deviceCommunication)
      : base(core, armService, moduleManager, deviceCommunication)
    {
      
    }

    protected override IAquariusDevices GetAquariusDevices(IEnumerable<Device> systemDevices, Dictionary<ModuleType, IList<IModuleData>> connectedModules, IList<ModuleType> moduleTypesToShow, IList<ModuleType> connectedModuleTypesToShow)
    {
      var functionalTestRoutine = new SingleModuleFunctionalTestDevices(systemDevices, connectedModules, moduleTypesToShow, connectedModuleTypesToShow);
      // Initialize runs before the object is returned, so callers of this method never receive an
      // instance that has not been initialized.
      functionalTestRoutine.Initialize();
      return functionalTestRoutine;
    }
  }
}
