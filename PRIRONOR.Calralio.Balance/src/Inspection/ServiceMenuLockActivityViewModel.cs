/*
 * View model that exposes a ServiceMenuLockActivity to its view. It forwards the activity's State
 * changes as changes to Instruction, CanEdit, ShowContent and the proceed command's availability,
 * and lock changes as changes to the displayed lock and selected index. The combo box index maps
 * to lock values through a fixed two-entry list, and the proceed command runs the activity's
 * Finish.
 */
namespace PRIRONOR.Calralio.Balance.Inspection
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Localization;

    using Prism.Commands;

    using Style.Controls;

    public class ServiceMenuLockActivityViewModel : ObservableObject, IViewModel
    {
        private readonly ServiceMenuLockActivity _activity;

        public string Name => this._activity.Name;

        /// <summary>
        /// Index order here must match ServiceMenuLockOptions: 0 is Unlocked, 1 is Locked.
        /// </summary>
        private readonly IList<ServiceMenuLock> _serviceMenuLockOptions = new[] { ServiceMenuLock.Unlocked, ServiceMenuLock.Locked };

        public ServiceMenuLockActivityViewModel(ServiceMenuLockActivity activity)
        {
            // The command is created before the activity is assigned; CanProceed reads the
            // activity only when queried.
            this.ProceedCommand = new DelegateCommand(this.Proceed, this.CanProceed);
            this._activity = activity;
            this._activity.PropertyChanged += this._activity_PropertyChanged;
        }

        /// <summary>
        /// State and lock notifications come from the activity; other property names are ignored.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this._activity.State))
            {
                this.RaisePropertyChanged(nameof(this.Instruction));
                this.RaisePropertyChanged(nameof(this.CanEdit));
                this.RaisePropertyChanged(nameof(this.ShowContent));
                this.ProceedCommand.RaiseCanExecuteChanged();
            }

            if (e.PropertyName == nameof(this._activity.ServiceMenuLock))
            {
                this.RaisePropertyChanged(nameof(this.CurrentServiceMenuLock));
                this.RaisePropertyChanged(nameof(this.SelectedIndex));
            }
        }

        public string CurrentServiceMenuLock => LocalizationManager.Translate(EnumToTranslatableKey.GetKey(this._activity.ServiceMenuLock));

        /// <summary>
        /// Content is hidden for Initialized, AwaitingApprovedModeSwitch and any unlisted state.
        /// </summary>
        public bool ShowContent
        {
            get
            {
                switch (this._activity.State)
                {
                    case ServiceMenuLockState.Ready:
                    case ServiceMenuLockState.SwitchingMode:
                    case ServiceMenuLockState.Downloading:
                    case ServiceMenuLockState.Error:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public IEnumerable<string> ServiceMenuLockOptions => new[]
        {
            LocalizationManager.Translate(EnumToTranslatableKey.GetKey(ServiceMenuLock.Unlocked)),
            LocalizationManager.Translate(EnumToTranslatableKey.GetKey(ServiceMenuLock.Locked))
        };

        /// <summary>
        /// The getter yields -1 when the activity's lock is not in the option list; the setter
        /// throws for an index outside 0 to 1, such as -1.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this._serviceMenuLockOptions.IndexOf(this._activity.ServiceMenuLock);
            }
            set
            {
                this._activity.ServiceMenuLock = this._serviceMenuLockOptions[value];
            }
        }

        /// <summary>
        /// Editing and proceeding are both allowed only in Ready, so no change can be made while
        /// switching mode, writing or after an error.
        /// </summary>
        public bool CanEdit => this._activity.State == ServiceMenuLockState.Ready;

        public DelegateCommand ProceedCommand { get; }

        public Instruction Instruction
        {
            get
            {
                switch (this._activity.State)
                {
                    case ServiceMenuLockState.Initialized:
                        return null;
                    case ServiceMenuLockState.SwitchingMode:
                        return new Instruction(Balance.Properties.Text.SwitchingToServiceModeInstruction);
                    case ServiceMenuLockState.AwaitingApprovedModeSwitch:
                        return new Instruction(Balance.Properties.Text.AwaitingModeSwitchInstruction);
                    case ServiceMenuLockState.Ready:
                        return new Instruction(Balance.Properties.Text.ServiceMenuLockInstruction);
                    case ServiceMenuLockState.Downloading:
                        return new Instruction(Balance.Properties.Text.DownloadingDataInstruction);
                    case ServiceMenuLockState.Error:
                        return new Instruction(Balance.Properties.Text.DataDownloadFailedIntruction, InstructionCharacter.Warning);
                    default:
                        // A state value without a case here makes the getter throw.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Exceptions from Finish are discarded here; the activity has already set its Error state,
        /// which the Instruction getter shows as a warning.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                await this._activity.Finish();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private bool CanProceed()
        {
            return this._activity.State == ServiceMenuLockState.Ready;
        }
    }
}
