using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    /// <summary>
    /// Chooses the instruction and the proceed label from the activity's state.
    /// </summary>
    public abstract class CertificateReportBaseActivityViewModel : WorkflowBaseActivityViewModel
    {
        #region Attributes
        private readonly CertificateReportBaseActivity _activity;
        #endregion

        #region Constructor
        public CertificateReportBaseActivityViewModel(CertificateReportBaseActivity activity) : base(activity)
        {
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        #endregion

        #region Public Properties

        public virtual Instruction Instruction
        {
            get
            {
                // When both problems apply, the DSM message takes priority and only it is shown.
                if (_activity.DeviceNotInDsm)
                {
                    return new Instruction(WorkflowBaseText.DeviceNotInDsmMessage, InstructionCharacter.Info);
                }
                if (_activity.HasNoUserRights)
                {
                    return new Instruction(WorkflowBaseText.CertificateUserRightsError, InstructionCharacter.Info);
                }
                else
                {
                    return new Instruction(WorkflowBaseText.PerformTasksStepByStep);
                }
            }
        }

        /// <summary>
        /// Information about chapters that have been finished with result NotPerformed
        /// </summary>
        public ObservableCollection<string> UpcomingChapters
        {
            get { return _activity.UpcomingChapters; }
        }

        /// <summary>
        /// Provides the labeling for the button for proceeding to the next view model.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                // The button reads Suspend while the workflow is suspended, and Finish otherwise.
                if (!_activity.IsSuspended)
                {
                    return Calralio.Properties.Text.Finish;
                }
                else
                {
                    return WorkflowBaseText.Suspend;
                }

            }
        }

        #endregion

        #region Event handler

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Computed properties read from the activity, so their change has to be forwarded for
            // the bindings to update.
            if (e.PropertyName == nameof(_activity.IsSuspended))
            {
                RaisePropertyChanged(nameof(ProceedLabel));
            }

            if ( e.PropertyName == nameof(_activity.DeviceNotInDsm) || e.PropertyName == nameof(_activity.HasNoUserRights))
            {
                //For an archived device, only when the second time, that the viewmodel returns the instruction, the value of DeviceNotInDsm is being refreshed. 
                //To overcome this situation, we need to add the next RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(Instruction));
            }
        }

        #endregion
    }
}
