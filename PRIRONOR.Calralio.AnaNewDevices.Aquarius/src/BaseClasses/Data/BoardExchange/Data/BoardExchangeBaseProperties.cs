/*
 * Base for one exchanged quantity. Subclasses supply the display name, the factory placeholder and
 * the validity rule, and fill the four device properties in their constructors. BoardExchangeData
 * copies those four properties when it is built.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public abstract class BoardExchangeBaseProperties : IBoardExchangeBaseProperties
    {
        public abstract string PropertyName { get; }
        public abstract string FactoryValueIfExchanged { get; }
        public abstract bool IsInitialDataValid { get; }

        public SingleStringBaseDeviceProperty DsmValue { get; protected set; }
        public SingleStringBaseDeviceProperty ActualValue { get; protected set; }
        public SingleStringBaseDeviceProperty FactoryValue { get; protected set; }
        public SingleStringBaseDeviceProperty NewValue { get; protected set; }
    }
}
