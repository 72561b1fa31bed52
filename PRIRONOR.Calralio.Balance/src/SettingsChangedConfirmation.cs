using System;
using System.ComponentModel;

using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance
{
    /// <summary>
    /// Extends the Prism ConfirmationInteraction class
    /// </summary>
    public class SettingsChangedConfirmation : ValidatableObservableObject, IConfirmation, IInteractionRequestAware
    {
        /// <summary>
        /// Gets and sets Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets and sets the content
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// Get and sets the insturction
        /// </summary>
        public string Instruction { get; set; }

        /// <summary>
        /// Get and sets the confirmation status
        /// </summary>
        public bool Confirmed { get; set; }

        /// <summary>
        /// Gets the remarks test, associated commandbinding for exexute and canexecute.
        /// </summary>
        public string Remarks
        {
            get { return this.GetProperty<string>(); }
            set
            {
                this.SetProperty(value);
                // Each change to the text asks the view to re-check CanAccept, so the Accept
                // button follows the validation errors.
                this.AcceptCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// AcceptCommand for UI.
        /// </summary>
        public DelegateCommand AcceptCommand { get; }

        /// <summary>
        /// CancelCommand for UI.
        /// </summary>
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Gets or sets the notification wrapped by the interaction request.
        /// </summary>
        public INotification Notification
        {
            get
            {
                // The object is its own notification and ignores the setter, so the interaction
                // request always works with this instance.
                return this;
            }

            set
            {
                // Do nothing
            }
        }

        /// <summary>
        /// Gets or sets the callback. Used by view.
        /// </summary>
        public Action FinishInteraction { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsChangedConfirmation(INotifyPropertyChanged remarkModelObject, string remarkPropertyName)
        {
            this.AcceptCommand = new DelegateCommand(this.Accept, this.CanAccept);
            this.CancelCommand = new DelegateCommand(this.Cancel);

            // RegisterProperty links Remarks to the model property with the same name, so any
            // other name is refused before linking.
            if (remarkPropertyName != nameof(this.Remarks))
            {
                throw new ArgumentException($"The model property must be named {nameof(this.Remarks)}");
            }

            this.RegisterProperty<string>(remarkModelObject, remarkPropertyName);
        }

        private void Accept()
        {
            this.Confirmed = true;
            // FinishInteraction is set by the view; calling Accept or Cancel before it is set
            // throws NullReferenceException.
            this.FinishInteraction();
        }

        private bool CanAccept()
        {
            // Accept is blocked while validation errors exist on the linked remark property.
            return !this.HasErrors;
        }

        private void Cancel()
        {
            this.Confirmed = false;
            this.FinishInteraction();
        }
    }
}
