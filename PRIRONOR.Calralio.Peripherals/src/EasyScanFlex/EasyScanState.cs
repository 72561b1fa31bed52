/*
 * Writes a record for a named task. CreateRecord opens a record named after the runtime type,
 * appends one formatted part filled with I14 content, and finishes the record under the task name.
 * Any exception from these steps is logged and swallowed, so record failures do not reach the
 * callers.
 */
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex
{
    public class EasyScanState : PeripheralState, ISharedExtension 
    {
        private readonly IRecordService _recordService;

        public override void CreateRecord(string taskName)
        {
            try
            {
                var appendProcessInfoResult = new FormattedResult();
 
                _recordService.StartRecord(GetType().FullName);

                // The result is passed by ref, so the helper can fill or replace it before it is
                // appended.
                AddI14ContentToRecord(ref appendProcessInfoResult);  

                _recordService.AppendPart(appendProcessInfoResult);

                _recordService.FinishRecord(taskName);
            }
            catch (System.Exception ex)
            {
                Logger.Error("Record creation threw an exception", ex);
            }
        }

        public EasyScanState(ICore core, IPeripheralInstrumentData instrumentData, I14Reader i14Reader, IRecordService recordService)
            : base(core, instrumentData, i14Reader)
        {
            _recordService = recordService;
        }

        private static readonly ILogger Logger = new Logger();
    }
}
