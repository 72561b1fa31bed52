/*
 * Edits the device serial number. Initialization loads an editable default from the core context
 * and the current value from the device's instrument info, the SerialNumber setter validates
 * input, and Execute hands the value to the base modify-data flow. HasUnsavedData compares the
 * edited value with the current one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.SetSerialNumber
{
    public class SerialNumberActivity : DrabeBexModifyDataActivity
    {
        private readonly IDrabeBexCommunication _drabeBexCommunication;

        private string serialNumber;
        public override string Name => CommonBaseClassesText.LoadSerialNumberTitle;
        public override string PropertyName => CommonBaseClassesText.LoadSerialNumberTitle;
        protected override string RecordKeyPropertyName => "Activities:SerialNumber";

        public SerialNumberActivity(ICore core, IDrabeBexCommunication drabeBexCommunication, IRecordService recordService) : base(core, drabeBexCommunication, recordService)
        {
            ActPropertyType = PropertyType.SerialNumber;

            _drabeBexCommunication = drabeBexCommunication;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                // The editable value starts from the core context, while the number the device
                // reports is kept separately in CurrentSerialNumber for comparison.
                string defaultValue = Core.Context.DsmDevice.SerialNumber;
                var instrumentInfo = await _drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken);

                // Assigned to the field directly, bypassing CheckValue, so the default is accepted
                // here even if it is not ten characters long.
                serialNumber = defaultValue;
                CurrentSerialNumber = instrumentInfo.serialNumber;
                State = ModifyDataState.Editing;
            }
            catch (Exception )
            {
                // Any failure, including the device query, clears both values and marks the
                // activity as failed.
                serialNumber = string.Empty;
                CurrentSerialNumber = string.Empty;
                Result = ExecutorResult.Error;
                State = ModifyDataState.Error;
            }
        }

        public string SerialNumber
        {
            get { return serialNumber; }
            set
            {
                // Validation runs before assignment, so a rejected value throws and the old value
                // stays.
                CheckValue(value);
                serialNumber = value;
                RaisePropertyChanged("SerialNumber");
            }
        }

        private string currentSerialNumber;
        public string CurrentSerialNumber
        {
            get { return currentSerialNumber; }
            set
            {
                currentSerialNumber = value;
                RaisePropertyChanged("CurrentSerialNumber");
            }
        }
        private void CheckValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException(DrabeBexText.FieldCannotBeEmpty);
            }

            // The length must be exactly ten.
            if (value.Length > 10 || value.Length < 10)
            {
                throw new ArgumentException(DrabeBexText.MustBe10Characters);
            }
            // Allows letters, digits, underscore and hyphen in either case, so for example
            // ab12-34_5X passes while AB12 34_5X fails on the space.
            var regex = new System.Text.RegularExpressions.Regex("^$|^[A-Z0-9_-]+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!regex.IsMatch(value))
            {
                throw new ArgumentException(DrabeBexText.OnlyLettersAndNumbersPlus);
            }
        }

        public override async Task Execute()
        {
            // The validated value is copied to StringValue before the base executes.
            StringValue = SerialNumber;

            State = ModifyDataState.Loading;
            await base.Execute();
        }

        public override void Reset()
        {
            // Resets the underlying string property and returns to editing.
            SingleStringProperty.Reset();
            State = ModifyDataState.Editing;
        }

        public override bool HasUnsavedData
        {
            get
            {
                // Uses ordinal string comparison, so a difference in case alone counts as unsaved.
                return SerialNumber != CurrentSerialNumber;
            }
        }
    }
}
