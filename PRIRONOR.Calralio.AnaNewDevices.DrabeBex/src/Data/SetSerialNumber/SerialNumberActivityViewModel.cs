/*
 * Exposes the activity's serial number to the view. The edited value goes through the base's
 * registered-property storage under the name SerialNumber, while the current device value is read
 * straight from the activity. Each set re-queries the proceed command's CanExecute, and the reset
 * button is hidden.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.SetSerialNumber
{
    public class SerialNumberActivityViewModel : DrabeBexModifyDataActivityViewModel
    {
        protected override string InstructionText => CommonBaseClassesText.SerialNumberInstruction;
        private SerialNumberActivity _activity;
        public SerialNumberActivityViewModel(SerialNumberActivity activity)
            : base(activity)
        {
            _activity = activity;
            RegisterProperty<string>(_activity, "SerialNumber");
        }

        public override bool ShowResetButton => false;

        /// <summary>
        /// This view model raises no change notification for this property; the binding shows
        /// whatever the activity holds when it reads.
        /// </summary>
        public string CurrentSerialNumber { get { return _activity.CurrentSerialNumber; } }

        public string SerialNumber
        {
            get
            {
                return GetProperty<string>("SerialNumber");
            }
            set
            {
                SetProperty("SerialNumber", value);
                ProceedCommand.RaiseCanExecuteChanged();             
            }
        }
    }
}
