/*
 * Exchange data for the terminal board; it hands the terminal-board serial-number and type
 * properties to the shared board-exchange base class.
 */
using System.ComponentModel.DataAnnotations;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.BoardExchange.Data
{
    public class TerminalBoardExchangeData : BoardExchangeBaseData, ITerminalBoardExchangeData
    {
        public TerminalBoardExchangeData(ITerminalBoardSerialNumberProperties mainboardSerialNumberProperties, ITerminalBoardTypeProperties mainboardTypeProperties) : base(mainboardSerialNumberProperties, mainboardTypeProperties)
        {
        }
    }
}
