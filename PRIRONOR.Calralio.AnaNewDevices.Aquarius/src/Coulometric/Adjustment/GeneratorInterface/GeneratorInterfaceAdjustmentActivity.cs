/*
 * Declares the adjustment activity for the generator interface module. It supplies the base
 * checklist activity with a title text key, a module type and a test type, and forwards its
 * injected services to the base constructor unchanged.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Adjustment.GeneratorInterface
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Executor;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using PRIRONOR.Calralio.Record;

    /// <summary>
    /// Adjustment activity for the generator interface. It has no calibration tools and uses the
    /// generic method executor.
    /// </summary>
    public class GeneratorInterfaceAdjustmentActivity : ChecklistTestBaseActivity
    {
        /// <summary>
        /// A localization key in the same "Aquarius:" form as the keys translated elsewhere, not
        /// the displayed text itself.
        /// </summary>
        public override string ActivityNameTextId => "Aquarius:GeneratorInterfaceTitle";
        /// <summary>
        /// The enum is written with its full namespace because this property has the same name,
        /// ModuleType, as the enum type.
        /// </summary>
        protected override ModuleType ModuleType => Calralio.AnaNewDevices.CommonBaseClasses.Data.ModuleType.GeneratorInterface;
        /// <summary>
        /// Selects the adjustment variant of the generator interface tests.
        /// </summary>
        protected override AquariusTest TestType => AquariusTest.GeneratorInterfaceAdjustment;

        /// <summary>
        /// The one connected module manager fills two consecutive base parameters, and the final
        /// base argument is passed as null.
        /// </summary>
        public GeneratorInterfaceAdjustmentActivity(
            IGeneratorInterfaceAdjustmentList testList,
            ICore core,
            IArmService armService,
            IDeviceCommunication deviceCommunication,
            IConnectedModuleManager moduleManager,
            IMethodExecutor methodExecutor,
            IFunctionalTestToolsDataList functionalTestToolDataList,
            IEventNotifier eventNotifier,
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
                  recordService,
                  null)
        {
        }
    }
}
