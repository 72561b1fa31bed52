/*
 * Builds the model type's four device properties the same way as the serial number version. The
 * difference is that the new value is an AquariusModel enum property, preselected and defaulting
 * to the model named in DSM. New values are checked by the subclass's ValidateNewValue.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public abstract class BoardExchangeTypeBaseProperties : BoardExchangeBaseProperties
    {
        protected abstract void ValidateNewValue(string value);

        public override string PropertyName { get { return AquariusText.ModelType; } }
        public override string FactoryValueIfExchanged { get { return "EVA---"; } }

        public BoardExchangeTypeBaseProperties(ICore core)
        {
            string dsmModelName = core.Context?.DsmDevice.ModelName;

            DsmValue = new SingleStringDeviceProperty(
              new BoardExchangeReadonlyStringProperty("Aquarius:ModelNameDsmDeviceList", dsmModelName),  "");

            ActualValue = new SingleStringDeviceProperty(
               new BoardExchangeReadonlyStringProperty("Aquarius:ModelNameActual", ""), AquariusConstants.MainDeviceInstrumentTypePropertyAddress)
            { Read = true };

            FactoryValue = new SingleStringDeviceProperty(
               new BoardExchangeReadonlyStringProperty("Aquarius:ModelNameFromProduction", ""), AquariusConstants.InstrumentTypeFactoryPropertyAddress)
            { Read = true };

            // This first instance exists only to call GetEnumFromString; the property is then
            // rebuilt with the parsed model as its default.
            var type = new MainboardModelTypeDeviceProperty("NewType", AquariusModel.None, ValidateNewValue);

            var modelType = type.GetEnumFromString(dsmModelName);

            type = new MainboardModelTypeDeviceProperty("NewType", modelType, ValidateNewValue);

            // Being a SingleEnumDeviceProperty makes the template selector show the enum template
            // for this row.
            NewValue = new SingleEnumDeviceProperty(type, AquariusConstants.MainDeviceInstrumentTypePropertyAddress)
            {
                Selected = true
            };
        }
    }
}
