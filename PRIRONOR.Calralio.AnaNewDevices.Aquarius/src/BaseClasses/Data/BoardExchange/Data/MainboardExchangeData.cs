/*
 * Mainboard variant of the board exchange data: it passes the mainboard serial number and type
 * properties to the base and adds no behavior.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class MainboardExchangeData : BoardExchangeBaseData, IMainboardExchangeData
    {
        public MainboardExchangeData(IMainboardSerialNumberProperties mainboardSerialNumberProperties,
            IMainboardTypeProperties mainboardTypeProperties)
            : base(mainboardSerialNumberProperties, mainboardTypeProperties)
        {
        }
    }
}
