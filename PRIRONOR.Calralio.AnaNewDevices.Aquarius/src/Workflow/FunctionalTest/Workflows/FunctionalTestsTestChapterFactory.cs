/*
 * Builds the functional-test chapter for an Aquarius device. CreateTestChapterFromDefinedModules
 * first checks the firmware version and initializes the module manager. It then adds the main
 * device and terminal tests unconditionally, followed by one test for each module type that
 * reports at least one module. Each item comes from the base class's GetWorkflowItem, called with
 * the new chapter.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.Workflows
{
	using System;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using CommonBaseClasses.Data;
	using CommonBaseClasses.DeviceCommunication;
	using CommonBaseClasses.ModuleManager;
	using Test.Burette.Workflow;
	using Test.DDrive.Workflow;
	using Test.DPump.Workflow;
	using Test.DSensor.Workflow;
	using Test.MainDevice.Workflow;
	using Test.Terminal;
	using Test.TerminalV2;
	using BaseClasses.Workflow;
	using BaseClasses.Workflow.FunctionalTest;
	using Coulometric.Test.GeneratorElectrode;
	using DefineModules.Data;
	using Properties;
	using PRIRONOR.Calralio.Workflow;
	using WorkflowBase.Workflow;

	public class FunctionalTestsTestChapterFactory : FunctionalTestsBaseTestChapterFactory, IFunctionalTestsTestChapterFactory
	{
		#region - Constructors -----------------------------------------------
		/// <summary>
		/// Set only in the constructor; supplies the module lists that decide which optional tests
		/// are added.
		/// </summary>
		private readonly IFunctionalTestDefinedModuleManager _moduleManager;

		public FunctionalTestsTestChapterFactory(IActivityFactory activityFactory,
		                                         IFunctionalTestDefinedModuleManager moduleManager,
		                                         IDeviceCommunication deviceCommunication)
			: base(activityFactory, deviceCommunication)
		{
			// Both dependencies are rejected when null; deviceCommunication is checked here only
			// after it has already been passed to the base constructor.
			if (moduleManager == null)
			{
				throw new ArgumentNullException("moduleManager");
			}

			if (deviceCommunication == null)
			{
				throw new ArgumentNullException("deviceCommunication");
			}

			_moduleManager = moduleManager;
		}
		#endregion

		#region - IFunctionalTestTestsChapterCollection --------------------------------------

		/// <summary>
		/// The chapter type argument is not used: every call returns a new, empty chapter that
		/// carries only the functional-tests title.
		/// </summary>
		public override Chapter CreateTestChapter(TestChapterType testChapterType)
		{
			var chapter = new AquariusChapter
			{
				Name = AquariusText.FunctionalTestsTitle
			};
			return chapter;
		}

		public override async Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken)
		{
			// The firmware query runs before the module manager is initialized, and Initialize is
			// awaited before any of the module lookups below.
			var firmwareIsV2AndAbove = await FirmwareIsV2AndAbove(cancellationToken);
			await _moduleManager.Initialize(cancellationToken);
			var chapter = new AquariusChapter { Name = AquariusText.FunctionalTestsTitle };

			// The main device and terminal tests are always present and come first; the optional
			// tests follow in a fixed order: DDrive, generator electrode, D-Sensor, burette,
			// D-Pump.
			chapter.AddItem(GetWorkflowItem(typeof(MainDeviceWorkflowTestActivity), chapter));
		    // Firmware V2 or later gets the TerminalV2 test, while older firmware gets the
		    // original terminal test.
		    chapter.AddItem(GetWorkflowItem(firmwareIsV2AndAbove ? typeof(TerminalV2TestActivity) : typeof(TerminalTestActivity), chapter));

			// Can't do a DDrive test without a DDrive!
			var modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dDrive, cancellationToken);
			// An empty list for a module type skips its test, and several modules of one type
			// still add only one item.
			if (modules.Any())
			{
				chapter.AddItem(GetWorkflowItem(typeof(DDriveWorkflowTestActivity), chapter));
			}

			// Can't do a Generator Electrode test without a Generator Electrode!
			modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.GeneratorElectrode, cancellationToken);
			if (modules.Any())
			{
				chapter.AddItem(GetWorkflowItem(typeof(GeneratorElectrodeTestActivity), chapter));
			}

			// Can't do a D-Sensor test without a D-Sensor!
			modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dSens, cancellationToken);
			if (modules.Any())
			{
				chapter.AddItem(GetWorkflowItem(typeof(DSensorWorkflowTestActivity), chapter));
			}

			// Can't do a Burette test without a Burette!
			modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.Burette, cancellationToken);
			if (modules.Any())
			{
				chapter.AddItem(GetWorkflowItem(typeof(BuretteWorkflowTestActivity), chapter));
			}

			// Can't do a D-Pump test without a D-Pump!
			modules = await _moduleManager.GetModuleNamesAndSerialNumbersAsync(ModuleType.dPump, cancellationToken);
			if (modules.Any())
			{
				// Only this item passes false as a third GetWorkflowItem argument; the other items
				// use the two-argument call.
				chapter.AddItem(GetWorkflowItem(typeof(DPumpWorkflowTestActivity), chapter, false));
			}

			return chapter;
		}

		#endregion
	}
}
