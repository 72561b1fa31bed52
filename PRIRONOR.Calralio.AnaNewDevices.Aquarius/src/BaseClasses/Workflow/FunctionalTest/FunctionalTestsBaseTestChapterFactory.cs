/*
 * Base factory for functional-test chapters. It builds fixed single-item chapters for the service
 * date and report creation steps and leaves the chapter built from defined modules to derived
 * classes. Each fixed chapter is an AquariusChapter named after its activity's display name from
 * the activity factory. The device communication is used only to read the main device firmware
 * version, so derived classes can tell firmware 2.0 and newer apart.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using CommonBaseClasses.DeviceCommunication;
    using Workflow;
    using PRIRONOR.Calralio.Workflow;

    public abstract class FunctionalTestsBaseTestChapterFactory : AquariusBaseTestChapterFactory, IFunctionalTestsBaseTestChapterFactory
    {
        private readonly IActivityFactory _activityFactory;
        private readonly IDeviceCommunication _deviceCommunication;

        public abstract Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken);

        public FunctionalTestsBaseTestChapterFactory(
            IActivityFactory activityFactory,
            IDeviceCommunication deviceCommunication) : base(activityFactory)
        {
            _activityFactory = activityFactory;
            _deviceCommunication = deviceCommunication;
        }

        public virtual Chapter CreateServiceDataChapter()
        { 
            var serviceDateActivity = typeof(Aquarius.Data.ServiceDate.ServiceDateActivity);
            var serviceDateChapter = new AquariusChapter();
            serviceDateChapter.Name = _activityFactory.GetActivityDisplayName(serviceDateActivity);
            // The service-date item is created with false and the report item with true as the
            // third argument; GetWorkflowItem decides what that flag means.
            serviceDateChapter.AddItem(GetWorkflowItem(serviceDateActivity, serviceDateChapter, false));

            return serviceDateChapter;
        }

        public virtual Chapter CreateCreateReportChapter()
        {
            var createReportActivity = typeof(Aquarius.Workflow.FunctionalTest.CreateReport.CreateReportActivity);
            var createReportChapter = new AquariusChapter();
            createReportChapter.Name = _activityFactory.GetActivityDisplayName(createReportActivity);
            createReportChapter.AddItem(GetWorkflowItem(createReportActivity, createReportChapter, true));

            return createReportChapter;
        }

        /// <summary>
        /// Both finished-results overloads ignore their argument and return an empty
        /// AquariusChapter, which AquariusChapter.Result reports as Success.
        /// </summary>
        public override Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }

        public Chapter CreateCreateReportChapter(Dictionary<object, ExecutorResult> finishedResults)
        {
            return new AquariusChapter();
        }

        protected async Task<bool> FirmwareIsV2AndAbove(CancellationToken cancellationToken)
        {
            var firmwareVersion =
                    new System.Version((string)
                        await _deviceCommunication.GetProperty(cancellationToken,
                            AquariusConstants.MainDeviceFirmwareVersionPropertyAddress));

            var newFirmwareVersion = new System.Version("2.0.0.0");
            return firmwareVersion.CompareTo(newFirmwareVersion) >= 0;
        }
    }
}
