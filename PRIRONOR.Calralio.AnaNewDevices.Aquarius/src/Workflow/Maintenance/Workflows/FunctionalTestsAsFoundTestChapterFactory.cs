/*
 * Creates the as-found functional test chapter in three ways. A fixed chapter holds DDrive,
 * Burette and DPump test items. A restored chapter holds only the items that have a stored result.
 * A module-driven chapter holds only the items whose module type the module manager reports at
 * least one module for. Every item is built with the flag argument true, and the three module
 * types are always added in the order DDrive, Burette, DPump.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DDrive.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DPump.Workflow;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
	public class FunctionalTestsAsFoundTestChapterFactory : AquariusBaseTestChapterFactory, IFunctionalTestsAsFoundTestChapterFactory
	{
		/// <summary>
		/// Queried only by CreateTestChapterFromDefinedModules.
		/// </summary>
		private readonly IFunctionalTestDefinedModuleManager _moduleManager;

		public FunctionalTestsAsFoundTestChapterFactory(IActivityFactory activityFactory, IFunctionalTestDefinedModuleManager moduleManager)
			: base(activityFactory)
		{
			_moduleManager = moduleManager;
		}

        /// <summary>
        /// All three items are added without checking which modules exist.
        /// </summary>
        public override Chapter CreateTestChapter(WorkflowBase.Workflow.TestChapterType testChapterType)
        {
            AquariusMaintenanceChapter chapter = new AquariusMaintenanceChapter { Name = AquariusText.FunctionalTestsAsFoundWorkflowTitle };

            chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter, true));
            chapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowTestActivity), chapter, true));
            chapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowTestActivity), chapter, true));

            return chapter;
        }

        /// <summary>
        /// List filtering is turned off only on this restore path.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            var chapter = new AquariusMaintenanceChapter { IsFilteredList = false, Name = AquariusText.FunctionalTestsAsFoundWorkflowTitle };

            ExecutorResult existingResult;
            // Each key is checked on its own, so the result can be any subset. For example, if
            // only "Burette AsFound" is stored, the chapter holds one Burette item with that
            // stored result.
            if (finishedResults.TryGetValue("DDrive AsFound", out existingResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter, true, existingResult));
            }
            if (finishedResults.TryGetValue("Burette AsFound", out existingResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowTestActivity), chapter, true, existingResult));
            }
            if (finishedResults.TryGetValue("DPump AsFound", out existingResult))
            {
                chapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowTestActivity), chapter, true, existingResult));
            }

            return chapter;
        }

        /// <summary>
        /// The result can have zero to three items. A workflow compares that count with its current
        /// chapter to decide whether to swap it.
        /// </summary>
        public async Task<Chapter> CreateTestChapterFromDefinedModules(System.Threading.CancellationToken cancellationToken)
		{
            // The manager is initialized before any module query, and this happens on every call.
            await _moduleManager.Initialize(cancellationToken);

            AquariusMaintenanceChapter chapter = new AquariusMaintenanceChapter { Name = AquariusText.FunctionalTestsAsFoundWorkflowTitle };

			//add a wokflow item for each module found in the database (ca be 0)
			var ddriveModules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dDrive, cancellationToken);
			// The module names and serial numbers are used only to test whether the list is empty;
			// one item is added per module type, not per module.
			if (ddriveModules.Any())
			{
				chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter, true));
			}
			var buretteModules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.Burette, cancellationToken);
			if (buretteModules.Any())
			{
				chapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowTestActivity), chapter, true));
			}
			// The three queries run one after another, and each can be cancelled through the same
			// token.
			var dpumpModules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dPump, cancellationToken);
			if (dpumpModules.Any())
			{
				chapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowTestActivity), chapter, true));
			} 

			return chapter;
		}
	}
}
