/*
 * View model for the inputs test that shows the as-found certificate results the activity holds.
 * When the activity reports the AsFoundCertificateExists state, the instruction changes to an
 * imported-results message and the proceed label changes to Finish. The view model keeps a typed
 * reference to the activity, which it uses to read the result list. It also relays change
 * notifications: TestResultItems raises both the list and its derived visibility flag, and any
 * other property name goes to the base handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Record;
using Instruction = PRIRONOR.Calralio.Style.Controls.Instruction;
using System.Collections.Generic;
using PRIRONOR.Calralio.WorkflowBase;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.InputsTest
{
    public abstract class InputsTestBaseActivityViewModel : ExecutorBaseActivityViewModel
    {
        #region Members

        /// <summary>
        /// Set once in the constructor and used to read TestResultItems.
        /// </summary>
        private readonly InputsTestBaseActivity _activity;

        #endregion

        #region Properties

        public List<CertificateTestResultItem> CertificateAsFoundTestResultItems
        {
            get { return _activity.TestResultItems; }
        }

        public bool VisibleCertificateAsFoundTestResultItems
        {
            // True when the list holds at least one item. It is recomputed on every read, so a
            // change notification for it is raised alongside the list.
            get { return CertificateAsFoundTestResultItems.Any(); }
        }
        
        /// <summary>
        /// In the AsFoundCertificateExists state a new Instruction with the imported-results text
        /// is returned on each read. Every other state uses the base instruction.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                var activityState = Activity.AnaSevenExecutorState;
                if (activityState == AnaSevenExecutorState.AsFoundCertificateExists)
                    return new Instruction(Properties.AnaSevenText.ResultImportedFromAsFoundCertificate);
                return base.Instruction;
            }
        }

        /// <summary>
        /// The same state that swaps the instruction also turns the proceed label into Finish.
        /// Other states keep the base label.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                var activityState = Activity.AnaSevenExecutorState;
                if (activityState == AnaSevenExecutorState.AsFoundCertificateExists)
                    return PRIRONOR.Calralio.Properties.Text.Finish;
                return base.ProceedLabel;
            }
        }

        #endregion

        #region Constructors

        public InputsTestBaseActivityViewModel(InputsTestBaseActivity activity, ICore core)
            : base(activity, core)
        {
            if (activity == null)
                throw new ArgumentNullException("activity");

            _activity = activity;
        }

        #endregion

        #region Methods

        protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "TestResultItems":
                    // The list and VisibleCertificateAsFoundTestResultItems, which derives from it,
                    // are raised here.
                    RaisePropertyChanged("CertificateAsFoundTestResultItems");
                    RaisePropertyChanged("VisibleCertificateAsFoundTestResultItems");
                    break;
                // Other property names go to the base handler, so the notifications it raises
                // still happen. Dropping this branch would silence them.
                default:
                    base._activity_PropertyChanged(sender, e);
                    break;
            }
        }

        #endregion
    }
}
