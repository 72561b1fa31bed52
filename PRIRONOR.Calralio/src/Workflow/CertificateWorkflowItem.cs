/*
 * Records a yes/no answer for a workflow step through two commands and reports it as the step's
 * result. Either answer makes Result Passed and HasUnsavedData true, while no answer leaves Result
 * NotAvailable; each answer raises Completed. Setting IsFinal disables both commands, and
 * otherwise only the command for the other answer is enabled.
 */
using System;
using PRIRONOR.Calralio.Properties;
using Prism.Commands;

namespace PRIRONOR.Calralio.Workflow
{
    public class CertificateWorkflowItem : ObservableObject, IWorkflowItem
    {
        public CertificateWorkflowItem(Chapter chapter)
        {
            Chapter = chapter;
            // Two localized option labels joined by a semicolon.
            WorkFlowOptions = Text.Mandatory + ";" + Text.Optional;

            YesCommand = new DelegateCommand(SetYes, CanSetYes);
            NoCommand = new DelegateCommand(SetNo, CanSetNo);
        }

        public DelegateCommand YesCommand { get; }

        public DelegateCommand NoCommand { get; }

        public event EventHandler Completed;

        public string Name { get; } = Text.CalibrationCertificatePerformed;

        public bool IsMandatory { get; } = true;

        public Chapter Chapter { get; }

        private bool _isNext; public bool IsNext { get { return _isNext; } set { _isNext = value; RaisePropertyChanged(nameof(IsNext)); } }

        /// <summary>
        /// Refreshing both commands here applies the lock at once, since CanSetYes and CanSetNo
        /// read IsFinal.
        /// </summary>
        private bool _isFinal; public bool IsFinal { get { return _isFinal; } set { _isFinal = value; RaisePropertyChanged(nameof(IsFinal)); YesCommand.RaiseCanExecuteChanged(); NoCommand.RaiseCanExecuteChanged(); } }

        private string _workFlowOptions; public string WorkFlowOptions { get { return _workFlowOptions; } set { _workFlowOptions = value; } }

        public ExecutorResult Result
        {
            get
            {
                return CertificatePerformed.HasValue ? ExecutorResult.Passed : ExecutorResult.NotAvailable;
            }
        }

        public bool? CertificatePerformed { get; private set; }

        private void SetYes()
        {
            CertificatePerformed = true;

            YesCommand.RaiseCanExecuteChanged();
            NoCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(nameof(Result));
            RaisePropertyChanged(nameof(HasUnsavedData));

            // Raised on every answer, including a switch from yes to no, so listeners may see
            // Completed more than once.
            RaiseCompleted();
        }

        private void SetNo()
        {
            CertificatePerformed = false;

            YesCommand.RaiseCanExecuteChanged();
            NoCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(nameof(Result));
            RaisePropertyChanged(nameof(HasUnsavedData));

            RaiseCompleted();
        }

        private bool CanSetYes()
        {
            // Enabled unless final or already answered yes, so an answer can be switched but not
            // repeated.
            return IsFinal ? false : (CertificatePerformed != true);
        }

        private bool CanSetNo()
        {
            return IsFinal ? false : (CertificatePerformed != false);
        }

        private void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// CertificatePerformed only moves from null to true or false here, so once answered this
        /// stays true.
        /// </summary>
        public bool HasUnsavedData { get { return CertificatePerformed != null; } }
    }
}
