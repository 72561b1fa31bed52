using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist
{
  /// <summary>
  /// Provides checklist of titration module and sensor serial numbers.
  /// </summary>
  public abstract class ModuleChecklistBaseActivity : MultipleChecklist.MultipleChecklistBaseActivity
  {
    #region Properties
    /// <summary>
    /// Return module type of the module test checklist.
    /// </summary>
    protected abstract ModuleType ModuleType { get; }

    #endregion

    #region Constructor / Destructor / Finalizer
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="checklistItems">Text instructions for the checklist.</param>
    /// <param name="core">Core interface.</param>
    /// <param name="deviceCommunication">Device communication interface.</param>
    /// <param name="moduleManager">Module manager to access information about connected modules or sensors.</param>
    /// <param name="recordService">Record service.</param>
    public ModuleChecklistBaseActivity(MultipleChecklist.IChecklistItems checklistItems, ICore core, IDeviceCommunication deviceCommunication, IBaseModuleManager moduleManager, Record.IRecordService recordService) : base(checklistItems, core, deviceCommunication, recordService)
    {
      // The checklist items are not checked here and are handed to the base constructor as they
      // are.
      if (moduleManager == null)
      {
        throw new ArgumentNullException(nameof(moduleManager));
      }

      _checklistItems = checklistItems;
      _moduleManager = moduleManager;
    }
    #endregion Constructor / Destructor / Finalizer

    #region Methods

    /// <inheritdoc />
    protected override async Task<List<MultipleChecklist.ISingleChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
    {
      var checklistTests = new List<MultipleChecklist.ISingleChecklist>();

      // The list order from the module manager sets the checklist order, and only the first entry
      // is created with the flag below set.
      foreach (var moduleData in await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType, cancellationToken))
      {
        var summaryLabel = $"{moduleData.Name} {moduleData.SerialNumber}";
        // The 1-based position is appended so that two modules with the same name and serial
        // number still get distinct texts, for example "Drive 123" becomes "Drive 1231" for the
        // first entry.
        var editText = $"{summaryLabel}{checklistTests.Count + 1}";
        // checklistTests.Count < 1 is true only for the first module added.
        checklistTests.Add(new MultipleChecklist.SingleChecklist(editText, _checklistItems, moduleData, "", summaryLabel, checklistTests.Count < 1));
      }

      return checklistTests;
    }

    #endregion Methods

    #region Instance members
    /// <summary>
    /// Checklist item texts.
    /// </summary>
    private readonly MultipleChecklist.IChecklistItems _checklistItems;

    /// <summary>
    /// Module manager to access information about connected modules or sensors.
    /// </summary>
    private readonly IBaseModuleManager _moduleManager;
    #endregion Instance members
  }
}
