/*
 * Builds a per-module checklist test from a template test list and reports its combined outcome.
 * The constructor stores the template, the manual checklist items, the module manager and the
 * module data. InitializeAsync then copies every template item and its options into new checklist
 * items, attaching module test settings from the manager where the test type maps to a module, and
 * creates the manual checklist. Reset must run after that to publish the items through Checklist,
 * which HasUnsavedData, CanFinish and GetExecutorResult read. Changes in the manual checklist are
 * raised again as this object's own property-change notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleTestSettings;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public abstract class ChecklistTestBase : ObservableObject, IChecklistTest
    {
        /// <summary>
        /// Stays null until Reset copies the built list into it, so every Checklist-based member
        /// needs InitializeAsync and then Reset first.
        /// </summary>
        private IEnumerable<IChecklistTestItem> _items;
        private ISingleModuleChecklist _manualChecklist;
        /// <summary>
        /// The list rebuilt by InitializeAsync, while _initialList keeps the template passed to the
        /// constructor.
        /// </summary>
        private ITestList _testList;
        private readonly ITestList _initialList;
        private readonly IChecklistItems _manualChecklistItems;
        private readonly IAquariusBaseModuleManager _moduleManager;
        private readonly int _moduleNumber;
        /// <summary>
        /// Always the module name and serial, or empty without module data, while the public Name
        /// is cleared for modules of type None.
        /// </summary>
        private readonly string _name;
        private readonly bool _isExpanded;
        /// <summary>
        /// Holds the same module data as ModuleData; the reference burette settings lookup reads
        /// its serial number.
        /// </summary>
        private readonly IModuleData _moduleData;

        /// <summary>
        /// CreateOptions runs again on each read and needs _testList, which only exists after
        /// InitializeAsync.
        /// </summary>
        public IEnumerable<IChecklistItemOption> ChecklistOptions => _testList.CreateOptions();
        public IEnumerable<IChecklistTestItem> Checklist => _items;
        public string Name { get; private set; }
        public bool IsExpanded { get; private set; }
        public string Column1Title { get; private set; }
        public IModuleData ModuleData { get; }
        public bool HasManualChecklist => _manualChecklist != null;
        /// <summary>
        /// Any item with a result, whatever that result is, counts as unsaved.
        /// </summary>
        public bool HasUnsavedData => Checklist.Any(item => item.Result != ExecutorResult.NotSet)
                                      || (HasManualChecklist && _manualChecklist.HasUnsavedData);

        public bool CanFinish
        {
            get
            {
                var result = true;

                // Without options the mandatory-item rule is skipped, and only the manual
                // checklist can block finishing.
                if (ChecklistOptions.Any())
                {
                    result = Checklist.Where(item => item.IsMandatory).All(item => item.Result != ExecutorResult.NotSet);
                }

                if (HasManualChecklist)
                {
                    result &= _manualChecklist.CanFinish;
                }

                return result;
            }
        }

        public ISingleModuleChecklist ManualChecklist => _manualChecklist;

        /// <summary>
        /// Passes a null module manager, so InitializeAsync never looks up settings and every item
        /// becomes a plain ChecklistTestItem.
        /// </summary>
        public ChecklistTestBase(
            ITestList testList,
            IChecklistItems manualChecklist,
            IModuleData moduleData)
            : this(testList, manualChecklist, null, moduleData)
        {
        }

        public ChecklistTestBase(
            ITestList testList,
            IChecklistItems manualChecklist,
            IAquariusBaseModuleManager moduleManager,
            IModuleData moduleData,
            int moduleNumber = 1,
            bool isExpanded = false)
        {
            _initialList = testList;
            _manualChecklistItems = manualChecklist;
            _moduleManager = moduleManager;
            ModuleData = moduleData;
            _moduleNumber = moduleNumber;
            _name = string.Empty;
            _isExpanded = isExpanded;
            _moduleData = moduleData;

            if (moduleData != null)
            {
                // For example, name X and serial 42 give "X 42".
                _name = $"{moduleData.Name} {moduleData.SerialNumber}";
            }
        }

        public async Task InitializeAsync(CancellationToken cancellationToken)
        {
            var newList = new List<IChecklistTestItem>();

            foreach (var item in _initialList.TestList)
            {
                var optionList = new List<IChecklistItemOption>();

                foreach (var option in item.Options)
                {
                    var checklistItemOption = new ChecklistItemOption { Name = option.NameKey, RelatedResult = option.RelatedResult, IsChecked = option.IsChecked };
                    optionList.Add(checklistItemOption);
                }

                // Joins the module name and a 1-based position with no separator, so with _name "X
                // 42" the third item gets "X 423".
                var identifier = $"{_name}{newList.Count + 1}";
                var moduleType = GetModuleType(item.TestType);

                IModuleTestSettings settings = null;

                // Reference burette tests use the serial from this test's own module data instead
                // of asking the manager for one.
                if (moduleType == ModuleType.ReferenceBurette && _moduleData != null && _moduleManager != null)
                {
                    var serialNumber = _moduleData.SerialNumber;
                    settings = _moduleManager.GetModuleTestSettings(item.TestType, serialNumber);
                }
                else if (moduleType != ModuleType.None && _moduleManager != null)
                {
                    // Other mapped tests ask the manager for the serial of the module of that type
                    // at _moduleNumber; tests mapped to None skip the lookup.
                    var moduleTypeSerialNumber = await _moduleManager.GetModuleSerialNumberAsync(moduleType, _moduleNumber, cancellationToken);
                    settings = _moduleManager.GetModuleTestSettings(item.TestType, moduleTypeSerialNumber);
                }

                // Null settings, whether no lookup ran or the manager returned none, select the
                // plain item type.
                if (settings == null)
                {
                    newList.Add(new ChecklistTestItem(identifier, item, optionList.ToArray(), item.IsMandatory, ModuleData));
                }
                else
                {
                    newList.Add(new ChecklistTestItemWithSettings(identifier, item, optionList.ToArray(), settings, item.IsMandatory, ModuleData));
                }
            }

            _testList = new ChecklistTestList(newList, _initialList.Title);
            Name = ModuleData.ModuleType != ModuleType.None ? _name : string.Empty;
            IsExpanded = _isExpanded;
            Column1Title = _testList.Title;

            if (_manualChecklistItems != null)
            {
                // The identifier uses Name, which is empty for None modules, while _name is passed
                // separately as a later argument.
                _manualChecklist = new SingleModuleChecklist(
                    $"{Name}ManualChecklist",
                    _manualChecklistItems,
                    ModuleData,
                    "",
                    _name,
                    "",
                    "",
                    false);

                // Lets changes in the manual checklist reach listeners of this object.
                _manualChecklist.PropertyChanged += ManualChecklist_PropertyChanged;
            }
        }

        public void Reset()
        {
            // Only rebinds Checklist to the items built in InitializeAsync; this line does not
            // touch the items' results.
            _items = _testList.TestList;
            _manualChecklist?.Reset();
        }

        public ExecutorResult GetExecutorResult()
        {
            var result = default(ExecutorResult);

            if (ChecklistOptions.Any())
            {
                // Single throws InvalidOperationException when an item has zero or several checked
                // options, which moves control to the fallback below.
                try
                {
                    // For example, checked options relating to Passed and NotSet give Passed; a
                    // single checked Failed option gives Failed.
                    result = Checklist.All(item => item.Options.Single(option => option.IsChecked).RelatedResult != ExecutorResult.Failed)
                        ? ExecutorResult.Passed
                        : ExecutorResult.Failed;
                }
                catch (InvalidOperationException)
                {
                    // The fallback fails only if some checked option anywhere relates to Failed,
                    // so an item with nothing checked does not fail the test.
                    result = Checklist.Any(item => item.Options.Any(option => option.IsChecked && option.RelatedResult == ExecutorResult.Failed))
                        ? ExecutorResult.Failed
                        : ExecutorResult.Passed;
                }

                try
                {
                    // NA overrides the earlier result only when every item's single checked option
                    // is NotSet; an empty Checklist also satisfies All.
                    if (Checklist.All(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.NotSet))
                    {
                        result = ExecutorResult.NA;
                    }
                }
                catch (InvalidOperationException)
                {
                    // Requires every option of every item to be checked and NotSet, so one item
                    // with nothing checked prevents NA.
                    if (Checklist.All(item => item.Options.All(option => option.IsChecked && option.RelatedResult == ExecutorResult.NotSet)))
                    {
                        result = ExecutorResult.NA;
                    }
                }

                if (HasManualChecklist)
                {
                    var manualResult = _manualChecklist.GetExecutorResult();

                    // A manual Failed always fails and an earlier Failed stays Failed; Passed
                    // stays Passed, and NA takes the manual result, so NA with a manual Passed
                    // gives Passed.
                    if (result == ExecutorResult.Passed && manualResult != ExecutorResult.Failed)
                    {
                        result = ExecutorResult.Passed;
                    }
                    else if (result == ExecutorResult.NA && manualResult != ExecutorResult.Failed)
                    {
                        result = manualResult;
                    }
                    else
                    {
                        result = ExecutorResult.Failed;
                    }
                }
            }
            else
            {
                // With no options the checklist passes outright, without consulting the manual
                // checklist.
                result = ExecutorResult.Passed; 
            }

            return result;
        }

        /// <summary>
        /// Raises any manual checklist change under the fixed name ManualChecklist_PropertyChanged
        /// instead of the changed property's own name.
        /// </summary>
        private void ManualChecklist_PropertyChanged(object sender, PropertyChangedEventArgs e) =>
            RaisePropertyChanged("ManualChecklist_PropertyChanged");

        /// <summary>
        /// Maps each test type to the module kind whose settings it needs; unlisted tests return
        /// None, which makes InitializeAsync skip the settings lookup.
        /// </summary>
        private ModuleType GetModuleType(AquariusTest testType)
        {
            switch (testType)
            {
                case AquariusTest.MovePiston:
                case AquariusTest.PistonForce:
                case AquariusTest.PistonStroke:
                case AquariusTest.PistonHomePositionAdjustment:
                case AquariusTest.CalibrateDDrive65mm:
                case AquariusTest.CalibrateDDrive40mm:
                    return ModuleType.dDrive;

                case AquariusTest.RinseBurette:
                case AquariusTest.BuretteRfid:
                case AquariusTest.CalibrateBurette10Percent:
                case AquariusTest.CalibrateBurette50Percent:
                case AquariusTest.CalibrateBurette100Percent:
                case AquariusTest.CalibrateISOBurette10Percent:
                case AquariusTest.CalibrateISOBurette50Percent:
                case AquariusTest.CalibrateISOBurette100Percent:
                    return ModuleType.Burette;

                case AquariusTest.CalibrateReferenceBurette10Percent:
                case AquariusTest.CalibrateReferenceBurette50Percent:
                case AquariusTest.CalibrateReferenceBurette100Percent:
                    return ModuleType.ReferenceBurette;

                case AquariusTest.SensorCommunication:
                case AquariusTest.SensorFunctional:
                case AquariusTest.SensorCable:
                case AquariusTest.SensorCableAdditional:
                case AquariusTest.PolarizedSensorAdjustment:
                case AquariusTest.CalibrateDSens:
                    return ModuleType.dSens;

                case AquariusTest.GeneratorElectrodeInterface:
                case AquariusTest.GeneratorElectrodeFunctional:
                case AquariusTest.GeneratorInterfaceCable:
                    return ModuleType.GeneratorElectrode;

                case AquariusTest.GeneratorInterfaceAdjustment:
                case AquariusTest.CalibrateGeneratorInterface:
                    return ModuleType.GeneratorInterface;

                default:
                    return ModuleType.None;
            }
        }
    }
}
