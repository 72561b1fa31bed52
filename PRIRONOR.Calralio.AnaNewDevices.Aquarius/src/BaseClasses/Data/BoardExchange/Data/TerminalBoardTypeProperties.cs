/*
 * Board-type property for exchanging the terminal board, with the same rules as its serial number.
 * A new type must equal both the DSM value and the actual value or an ArgumentException is thrown.
 * The initial data counts as valid only when DSM, actual and new values all match, and
 * FactoryValueIfExchanged is not consulted.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class TerminalBoardTypeProperties : BoardExchangeTypeBaseProperties, ITerminalBoardTypeProperties
    {
        public TerminalBoardTypeProperties(ICore core) : base(core)
        {
        }

        protected override void ValidateNewValue(string value)
        {
            if (value != DsmValue.NewValue || value != ActualValue.NewValue)
            {
                throw new ArgumentException(PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText.ModelAndSerialNumberMustaMatch);
            }
        }

        public override bool IsInitialDataValid
        {
            get
            {
                return DsmValue.NewValue == ActualValue.NewValue && DsmValue.NewValue == NewValue.NewValue;
            }
        }
    }
}
