/*
 * Exposes the device and rack type activity to the view: the selections are registered against the
 * activity by name, the choice lists and State are read straight from it, and Instruction is
 * chosen from the activity's state. Every PropertyChanged of the activity, whatever its property
 * name, is re-raised here as "State", so bindings on State follow any activity change. The reset
 * button is hidden.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.DeviceTypeRackType
{
    using System.Collections.ObjectModel;

    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData;
    using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
    using PRIRONOR.Calralio.Balance.Properties;
    using PRIRONOR.Calralio.Style.Controls;

    using jalraRio;
    using System.ComponentModel;

    public class DeviceTypeRackTypeActivityViewModel : DrabeBexModifyDataActivityViewModel
    {
        private DeviceTypeRackTypeActivity _activity;

        protected override string InstructionText => CommonBaseClassesText.SerialNumberInstruction;

        /// <summary>
        /// Read and written by name through GetProperty and SetProperty; the constructor registers
        /// this name against the activity.
        /// </summary>
        public EModernTimes_DeviceType SelectedDeviceType
        {
            get
            {
                return this.GetProperty<EModernTimes_DeviceType>("SelectedDeviceType");
            }

            set
            {
                this.SetProperty("SelectedDeviceType", value);
            }
        }

        public EModernTimes_RackType SelectedRackType
        {
            get
            {
                return this.GetProperty<EModernTimes_RackType>("SelectedRackType");
            }

            set
            {
                this.SetProperty("SelectedRackType", value);
            }
        }

        /// <summary>
        /// The activity's own collections are handed out, so its Clear and Add calls reach the
        /// bound lists directly.
        /// </summary>
        public ObservableCollection<EModernTimes_DeviceType> DeviceTypes => this._activity.DeviceTypes;

        public ObservableCollection<EModernTimes_RackType> RackTypes => this._activity.RackTypes;

        public ModifyDataState State => this._activity.State;

        public override bool ShowResetButton => false;

        public override Instruction Instruction
        {
            get
            {
                switch (this._activity.State)
                {
                    case ModifyDataState.Initializing:
                    case ModifyDataState.Editing:
                        // When the chosen device type differs from the stored one, a second line
                        // asking to connect the device is appended, joined with "\r".
                        if (this._activity.SelectedDeviceType != this._activity.StoredDeviceType)
                        {
                            return new Instruction(
                                DrabeBexText.SelectTheDeviceAndRackType + "\r" + DrabeBexText.YouMustConnectTheDevice,
                                DrabeBexText.ClickFinishToLoad);
                        }
                        else
                        {
                            return new Instruction(DrabeBexText.SelectTheDeviceAndRackType, DrabeBexText.ClickFinishToLoad);
                        }
                    case ModifyDataState.Loading:
                        return new Instruction(Text.DownloadingDataInstruction, CommonBaseClassesText.PleaseWait);
                    case ModifyDataState.Error:
                        return new Instruction(CommonBaseClassesText.FailedInstruction, Text.InstrumentBusyInstruction, InstructionCharacter.Error);
                    // Any other state, such as Finished, shows an empty instruction.
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        public DeviceTypeRackTypeActivityViewModel(DeviceTypeRackTypeActivity activity) : base(activity)
        {
            this._activity = activity;

            // Registration must happen before the selection properties are read or written through
            // GetProperty and SetProperty.
            this.RegisterProperty<EModernTimes_DeviceType>(this._activity, "SelectedDeviceType");
            this.RegisterProperty<EModernTimes_RackType>(this._activity, "SelectedRackType");

            this._activity.PropertyChanged += this._activity_PropertyChanged;
        }

        /// <summary>
        /// Ignores the property name and always raises "State".
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged("State");
        }
    }
}
