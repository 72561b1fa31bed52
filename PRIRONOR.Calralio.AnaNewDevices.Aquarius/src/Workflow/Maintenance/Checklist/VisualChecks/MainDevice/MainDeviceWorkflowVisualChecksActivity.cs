/*
 * Builds the main-device visual-check checklist once for each detected Eva module, then reduces
 * the operator's checked options to a single executor result. Initialization awaits the module
 * manager before the base initialization runs. GetInitializedChecklist asks the manager for Eva
 * modules and copies every item of the base checklist under each module, numbering the entries
 * consecutively across all modules. GetExecutorResult looks at the checked option of every item
 * and returns the most severe result found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.MainDevice;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.VisualChecks.MainDevice
{
    public class MainDeviceWorkflowVisualChecksActivity : MainDeviceVisualChecksActivity
    {
        /// <summary>
        /// Source of the modules the checklist is built for; it is initialized before the base
        /// initialization runs.
        /// </summary>
        private readonly IFunctionalTestDefinedModuleManager _moduleManager;

        public MainDeviceWorkflowVisualChecksActivity(IMainDeviceVisualChecksList checklist, ICore core, IDeviceCommunication deviceCommunication, IFunctionalTestDefinedModuleManager moduleManager, IRecordService recordService) : base(checklist, core, deviceCommunication, recordService)
        {
            // Fails fast at construction rather than on first use during initialization.
            if (moduleManager == null)
            {
                throw new ArgumentNullException(nameof(moduleManager));
            }
            _moduleManager = moduleManager;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Awaited before the base step so the manager is initialized by the time anything in
            // the base initialization can ask it for modules.
            await _moduleManager.Initialize(cancellationToken);
            await base.OnInitializeAsync(cancellationToken);
        }

        protected override async Task <List<ISingleBaseChecklist>> GetInitializedChecklist(CancellationToken cancellationToken)
        {
            var checklistTests = new List<ISingleBaseChecklist>();
            var isPresentModules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.Eva, cancellationToken);
            // Not reset per module, so numbers run on across modules: 2 modules with 3 items each
            // give entries "1" to "6".
            var moduleSectionNumber = 1;

            foreach (var isPresentModule in isPresentModules)
            {
                // Section heading is the module name and serial number joined by a space; for
                // example, name "A" and serial "7" give "A 7".
                var sectionName = string.Format("{0} {1}", isPresentModule.Name, isPresentModule.SerialNumber);

                foreach (var item in _checklistItems.ChecklistList)
                {
                    // The post-increment uses the current number for this entry, then advances it
                    // for the next one.
                    checklistTests.Add(new SingleModuleChecklist(string.Format("{0}", moduleSectionNumber++), item, isPresentModule, "VisualChecksAndCleaning", "", "", sectionName, true)
                    {
                        SectionNameKey = "Aquarius:MainDeviceVisualChecksTitle"
                    });
                }
            }
            return checklistTests;
        }

        protected override ExecutorResult GetExecutorResult()
        {
            // With no options defined there is nothing to judge, so the result is Inconclusive.
            if(ChecklistOptions.Any())
            {
                // Single requires exactly one checked option per item and throws otherwise. Fail
                // is checked first, so a single failing item wins over any number of inconclusive
                // ones.
                if (ChecklistList.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.Fail)))
                {
                    return ExecutorResult.Fail;
                }
                // Only reached when no checked option maps to Fail.
                if (ChecklistList.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.Inconclusive)))
                {
                    return ExecutorResult.Inconclusive;
                }
                // SpecialFail ranks below Inconclusive: if one item maps to Inconclusive and
                // another to SpecialFail, the result is Inconclusive.
                if (ChecklistList.Any(table => table.Checklist.Any(item => item.Options.Single(option => option.IsChecked).RelatedResult == ExecutorResult.SpecialFail)))
                {
                    return ExecutorResult.SpecialFail;
                }
                return ExecutorResult.Pass;
            }
            return ExecutorResult.Inconclusive;
        }
    }
}
