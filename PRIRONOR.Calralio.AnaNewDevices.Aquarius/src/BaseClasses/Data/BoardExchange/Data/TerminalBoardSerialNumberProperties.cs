/*
 * Serial-number property for exchanging the terminal board. It is stricter than the mainboard
 * version: a new value must equal both the DSM value and the actual value, and otherwise it throws
 * ArgumentException. The initial data is valid only when DSM, actual and new values are all the
 * same. There is no factory-value path here.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class TerminalBoardSerialNumberProperties : BoardExchangeSerialNumberBaseProperties, ITerminalBoardSerialNumberProperties
    {
        public TerminalBoardSerialNumberProperties(ICore core) : base(core)
        {
        }

        protected override void ValidateNewValue(string value)
        {
            // Fails if either comparison differs, for example a value matching DSM but not the
            // actual board.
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
