/*
 * View model that exposes the certificate settings for editing and blocks proceeding while
 * validation errors exist. Each string property is registered against the activity's Settings, so
 * GetProperty and SetProperty read and write that object by property name. Virtual flags and texts
 * let subclasses hide sections, change captions or switch off editing.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.WorkflowBase.CreateRecord;
using PRIRONOR.Calralio.WorkflowBase.Properties;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate
{
    public abstract class CreateCertificateBaseActivityViewModel : CreateRecordBaseActivityViewModel
    {
        #region Virtual Properties

        public virtual bool ShowReferenceWeights => true;
        public virtual bool ShowServiceDates => true;
        public virtual string NextTestingDateText => WorkflowBaseText.NextTestingDate;
        public virtual string SelectFrequencyText => WorkflowBaseText.SelectFrequency;
        public virtual bool CanEdit => true;


        #endregion

        #region Properties

        public string NextServiceDate
        {
            get { return GetProperty<string>(nameof(NextServiceDate)); }
            set
            {
                // Null is stored as an empty string.
                value = value == null ? string.Empty : value;
                SetProperty(nameof(NextServiceDate), value);
                // Raised explicitly after SetProperty. The view listens for it and switches its
                // frequency selector back to manual entry when the date changes from outside.
                RaisePropertyChanged(nameof(NextServiceDate));
            }
        }

        public string WeightSetNo
        {
            get { return GetProperty<string>(nameof(WeightSetNo)); }
            // Stored as given, without converting null to empty.
            set { SetProperty(nameof(WeightSetNo), value); }
        }

        public string CertificateNo
        {
            get { return GetProperty<string>(nameof(CertificateNo)); }
            set { SetProperty(nameof(CertificateNo), value); }
        }

        public string DateOfIssue
        {
            get { return GetProperty<string>(nameof(DateOfIssue)); }
            set
            {
                // Null becomes empty, so CreateCustomerReportEntry replaces it with the NAbig
                // text.
                value = value == null ? string.Empty : value;
                SetProperty(nameof(DateOfIssue), value);
            }
        }

        public string CalibrationDueDate
        {
            get { return GetProperty<string>(nameof(CalibrationDueDate)); }
            set
            {
                value = value == null ? string.Empty : value;
                SetProperty(nameof(CalibrationDueDate), value);
            }
        }

        public string Remarks
        {
            get { return GetProperty<string>(nameof(Remarks)); }
            set { SetProperty(nameof(Remarks), value); }
        }

        #endregion

        #region Constructor

        public CreateCertificateBaseActivityViewModel(CreateCertificateBaseActivity activity) : base(activity)
        {
            // Each registration links a property name to activity.Settings, which GetProperty and
            // SetProperty then use.
            RegisterProperty<string>(activity.Settings, nameof(NextServiceDate));
            RegisterProperty<string>(activity.Settings, nameof(WeightSetNo));
            RegisterProperty<string>(activity.Settings, nameof(CertificateNo));
            RegisterProperty<string>(activity.Settings, nameof(DateOfIssue));
            RegisterProperty<string>(activity.Settings, nameof(CalibrationDueDate));
            RegisterProperty<string>(activity.Settings, nameof(Remarks));

            ErrorsChanged += CreateMcCertificateActivityViewModel_ErrorsChanged;
        }

        #endregion

        #region Override methods

        protected override bool CanProceed()
        {
            // Requires no errors on this view model as well as the base conditions.
            return !HasErrors && base.CanProceed();
        }

        #endregion

        #region Event handler

        private void CreateMcCertificateActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            // Makes the proceed command re-evaluate CanProceed whenever errors appear or clear, so
            // the button state follows validation.
            ProceedCommand.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
