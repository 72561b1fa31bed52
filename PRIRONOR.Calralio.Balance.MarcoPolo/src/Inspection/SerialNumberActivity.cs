/*
 * Builds the record for a serial-number change and hands it to the record service. The record
 * holds a title and two parameters: the current serial number under the old-number key and
 * MainSerialNumber under the new-number key. Everything else comes from the inherited base
 * activity.
 */
using PRIRONOR.Calralio.Record;
using System.CodeDom.Compiler;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Inspection
{
    public class SerialNumberActivity : BaseClasses.Inspection.SerialNumberBaseActivity
    {
        public SerialNumberActivity(ICore core, IBalance balance, IBalanceModeManager modeManager, IRecordService recordService) : base(core, balance, modeManager, recordService)
        {
        }

        protected override void CreateRecord()
        {
            var record = new FormattedResult();
            record.AppendTitle(new Title
            {
                Key = "Balance:SerialNumberTitle"

            });
            record.AppendParameter(new Parameter
            {
                Key = "Balance:OldBalanceSerialNumber",
                Value = CurrentMainSerialNumber

            });
            record.AppendParameter(new Parameter
            {
                Key = "Balance:NewBalanceSerialNumber",
                Value = MainSerialNumber

            });

            // The record is opened under this class's full type name, given its one formatted
            // part, and closed with a null argument, in that order, on the shared record service.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(record);
            _recordService.FinishRecord(null);
        }

    }
}
