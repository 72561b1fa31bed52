/*
 * Builds the serial number's four device properties. The DSM value comes from the current DSM
 * device, and the actual and factory values are read from the device. The new value is editable,
 * preselected, defaults to the DSM serial number, and is checked by the subclass's
 * ValidateNewValue.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public abstract class BoardExchangeSerialNumberBaseProperties : BoardExchangeBaseProperties
    {
        protected abstract void ValidateNewValue(string value);

        public override string PropertyName { get { return AquariusText.SerialNumber; } }
        public override string FactoryValueIfExchanged { get { return "0000000000"; } }

        public BoardExchangeSerialNumberBaseProperties(ICore core)
        {
            // The DSM value has an empty address and is neither Read nor Selected, so it is only
            // displayed and recorded. A null Context gives a null default.
            DsmValue = new SingleStringDeviceProperty(
                new BoardExchangeReadonlyStringProperty("Aquarius:SerialNumberDsmDeviceList", core.Context?.DsmDevice.SerialNumber),  "");

            ActualValue = new SingleStringDeviceProperty(
               new BoardExchangeReadonlyStringProperty("Aquarius:SerialNumberActual", ""), AquariusConstants.MainDeviceSerialNumberPropertyAddress)
            { Read = true };

            FactoryValue = new SingleStringDeviceProperty(
               new BoardExchangeReadonlyStringProperty("Aquarius:SerialNumberFromProduction", ""), AquariusConstants.InstrumentSnrFactoryPropertyAddress)
            { Read = true };

            // Writes to the same address the actual value is read from.
            NewValue = new SingleStringDeviceProperty(
               new BoardExchangeStringProperty("NewSerialNumber",  core.Context?.DsmDevice.SerialNumber, ValidateNewValue), AquariusConstants.MainDeviceSerialNumberPropertyAddress)
            {
                Selected = true
            };
        }
    }
}
