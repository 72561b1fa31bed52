/*
 * Builds the maintenance chapter for setting and resetting counters, which holds set-counters
 * activities for the dDrive, burette and dPump module types. Each activity type goes through the
 * base factory's GetWorkflowItem together with the new chapter, and the result is added with
 * AddItem. One overload adds all three activities. The asynchronous method first initializes the
 * module manager, then queries it once per module type and adds only the activities whose type has
 * defined modules. The overload that takes finished results returns an empty chapter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    /// <summary>
    /// Class SetResetCountersTestChapterFactory
    /// </summary>
    public class SetResetCountersTestChapterFactory : AquariusBaseTestChapterFactory, ISetResetCountersTestChapterFactory
    {
        #region private member
        /// <summary>
        /// Read only by CreateTestChapterFromDefinedModules; the constructor stores it as given.
        /// </summary>
        private readonly IFunctionalTestDefinedModuleManager _moduleManager;
        #endregion

        #region constructor
        /// <summary>
        /// Instantiates a new instance of the <see cref="SetResetCountersTestChapterFactory"/> class.
        /// </summary>
        public SetResetCountersTestChapterFactory(IActivityFactory activityFactory, IFunctionalTestDefinedModuleManager moduleManager) : base(activityFactory)
        {
            _moduleManager = moduleManager;
        }
        #endregion
        #region override  method BaseTestChapterFactory
        /// <summary>
        /// Creates the test chapter.
        /// </summary>
        /// <returns>Chapter.</returns>
        public override Chapter CreateTestChapter(PRIRONOR.Calralio.WorkflowBase.Workflow.TestChapterType testChapterType)
        {
            // testChapterType is never read, so all three activities are added in every case.
            var chapter = new AquariusMaintenanceChapter();
            chapter.Name = AquariusText.SetResetCountersTitle;

            // The order of the AddItem calls sets the item order: dDrive, then burette, then
            // dPump.
            chapter.AddItem(GetWorkflowItem(typeof(SetCounters.DDrive.WorkflowSetCountersActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(SetCounters.Burette.WorkflowSetCountersActivity), chapter));
            chapter.AddItem(GetWorkflowItem(typeof(SetCounters.DPump.WorkflowSetCountersActivity), chapter));

            return chapter;
        }

        /// <summary>
        /// Creates the test chapter from defined modules.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// Chapter.
        /// </returns>
        public async Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken)
        {
            // Initialization is awaited before any module query runs, and the same token is passed
            // to every call, so a cancellation can stop the method before the chapter is built.
            await _moduleManager.Initialize(cancellationToken);

            var chapter = new AquariusMaintenanceChapter();
            chapter.Name = AquariusText.SetResetCountersTitle;

            // Only whether this result is empty matters here; the names and serial numbers
            // themselves are not used.
            var dDriveModuleNamesAndSerialNumbers = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dDrive, cancellationToken);
            // For example, if only burette modules are defined, the chapter holds just the burette
            // item.
            if (dDriveModuleNamesAndSerialNumbers.Any())
            {
                chapter.AddItem(GetWorkflowItem(typeof(SetCounters.DDrive.WorkflowSetCountersActivity), chapter));
            }

            var buretteModuleNamesAndSerialNumbers = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.Burette, cancellationToken);
            if (buretteModuleNamesAndSerialNumbers.Any())
            {
                chapter.AddItem(GetWorkflowItem(typeof(SetCounters.Burette.WorkflowSetCountersActivity), chapter));
            }

            var dPumpModuleNamesAndSerialNumbers = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dPump, cancellationToken);
            if (dPumpModuleNamesAndSerialNumbers.Any())
            {
                chapter.AddItem(GetWorkflowItem(typeof(SetCounters.DPump.WorkflowSetCountersActivity), chapter));
            }

            // If none of the three module types has a defined module, the chapter has its name but
            // no items.
            return chapter;
        }

        /// <summary>
        /// Creates the test chapter from finished results.
        /// </summary>
        /// <param name="finishedResults">The finished results.</param>
        /// <returns>Chapter</returns>
#pragma warning disable
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            // finishedResults is ignored, and the new chapter has neither a name nor items.
            return new AquariusMaintenanceChapter();
        }
        #endregion
    }
}
