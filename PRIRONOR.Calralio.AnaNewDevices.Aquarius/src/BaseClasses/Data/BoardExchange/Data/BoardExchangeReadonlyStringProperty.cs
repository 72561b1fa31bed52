/*
 * Read-only string property used for the DSM, actual and factory values and for the generated
 * factory write; the default value is empty unless given.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class BoardExchangeReadonlyStringProperty : DeviceBaseProperty
    {
        public BoardExchangeReadonlyStringProperty(string propertyNameKey, string defaultValue = "")
            : base(propertyNameKey, defaultValue, "", typeof(string), isReadOnly: true)
        {
        }
    }
}
