/*
 * Builds the chapters used by the maintenance run. One is the test chapter for the maintenance
 * workflow; the other is the one-item service date chapter that the executable queues when the
 * device supports it. Items come from the base factory's GetWorkflowItem, each bound to the
 * chapter it is added to.
 */
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.ParameterCheck;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.VisualChecksAndCleaning;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InputsTest;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Test.InterfaceTest;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport
{
    public class SevenDirectMaintenanceTestChapterFactory : WorkflowTestChapterBaseFactory, ISevenDirectMaintenanceTestChapterFactory
    {
        #region private fields
        /// <summary>
        /// Static, so every factory instance uses the activity passed to the most recently run
        /// constructor.
        /// </summary>
        private static IInputsTestActivity _certificateInputsTestActivity;
        #endregion

        #region constructor
        public SevenDirectMaintenanceTestChapterFactory(IActivityFactory activityFactory, IInputsTestActivity certificateInputsTestActivity)
            : base(activityFactory)
        {
            _certificateInputsTestActivity = certificateInputsTestActivity;
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// testChapterType is not read. Every call returns the same four items in this order:
        /// visual checks and cleaning, parameter check, interface test, inputs test.
        /// </summary>
        public override Chapter CreateTestChapter(TestChapterType testChapterType)
        {
            var testChapter = new Chapter();
            testChapter.AddItem(GetWorkflowItem(typeof(VisualChecksAndCleaningActivity), testChapter, true));

            testChapter.AddItem(GetWorkflowItem(typeof(ParameterCheckActivity), testChapter, true));

            testChapter.AddItem(GetWorkflowItem(typeof(InterfaceTestActivity), testChapter, true));

            // The item type is the runtime type of the injected inputs test activity, not the
            // interface type.
            testChapter.AddItem(GetWorkflowItem(_certificateInputsTestActivity.GetType(), testChapter, true));
            return testChapter;
        }
        #endregion

        public Chapter CreateServiceDateChapter()
        {
            var serviceDateChapter = new Chapter
                                         {
                                             Name = Properties.AnaSevenText.SetServiceDate
                                         };
            // The executable reads this item as Items[0], so it must stay the first item.
            var item = GetWorkflowItem(typeof(Data.ServiceDate.ServiceDateActivity), serviceDateChapter, true);
            serviceDateChapter.AddItem(item);
            return serviceDateChapter;
        }
    }
}
