/*
 * Serial-number property for exchanging the mainboard. A new value is accepted only when it equals
 * the DSM value; otherwise the code throws ArgumentException with the localized "must match" text.
 * The initial data is valid when DSM, factory and new values all agree. It is also valid when DSM
 * equals the new value and both the actual and factory values equal FactoryValueIfExchanged.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class MainboardSerialNumberProperties : BoardExchangeSerialNumberBaseProperties, IMainboardSerialNumberProperties
    {
        public MainboardSerialNumberProperties(ICore core) : base(core)
        {
        }

        protected override void ValidateNewValue(string value)
        {
            if (value != DsmValue.NewValue)
            {
                throw new ArgumentException(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.ModelAndSerialNumberMustaMatch);
            }
        }

        public override bool IsInitialDataValid
        {
            get
            {
                return (DsmValue.NewValue == FactoryValue.NewValue && DsmValue.NewValue == NewValue.NewValue) ||
                    (DsmValue.NewValue == NewValue.NewValue && ActualValue.NewValue == FactoryValueIfExchanged && FactoryValue.NewValue == FactoryValueIfExchanged);
            }
        }
    }
}
