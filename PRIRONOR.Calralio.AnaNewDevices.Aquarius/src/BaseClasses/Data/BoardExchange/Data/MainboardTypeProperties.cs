/*
 * Board-type property for exchanging the mainboard. It applies the same rules as the mainboard
 * serial number: a new value must equal the DSM value or an ArgumentException is thrown. Because
 * && binds tighter than ||, the initial-data check has the same two accepted cases: DSM, factory
 * and new values match, or DSM equals new with actual and factory both at FactoryValueIfExchanged.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class MainboardTypeProperties : BoardExchangeTypeBaseProperties, IMainboardTypeProperties
    {
        public MainboardTypeProperties(ICore core) : base(core)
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
                return DsmValue.NewValue == FactoryValue.NewValue && DsmValue.NewValue == NewValue.NewValue ||
                    (DsmValue.NewValue == NewValue.NewValue && ActualValue.NewValue == FactoryValueIfExchanged && FactoryValue.NewValue == FactoryValueIfExchanged);
            }
        }
    }
}
