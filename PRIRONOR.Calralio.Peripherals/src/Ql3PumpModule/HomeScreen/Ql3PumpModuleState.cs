/*
 * Writes a record that describes the module. It starts a record named after the runtime type, adds
 * the I14 content, then adds the instrument title, type, serial number and software version.
 * Finally it appends that part and finishes the record under the given task name. Any exception is
 * logged and swallowed, so callers such as HomeActivity never see a record failure.
 */
using System;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.HomeScreen
{
    public class Ql3PumpModuleState : PeripheralState, ISharedExtension
    {
        private readonly IRecordService _recordService;
        private static readonly ILogger Logger = new Logger();


        public Ql3PumpModuleState(ICore core,
            IPeripheralInstrumentData instrumentData,
            I14Reader i14Reader,
            IRecordService recordService) :
            base(core, instrumentData, i14Reader)
        {
            _recordService = recordService;
        }

        public override void CreateRecord(string taskName)
        {
            try
            {
                var content = new FormattedResult();

                // GetType() gives the runtime type, so a subclass starts its record under its own
                // full name.
                _recordService.StartRecord(GetType().FullName);

                // Passed by ref, so the helper may replace the content object that the lines below
                // append to.
                AddI14ContentToRecord(ref content);

                content.AppendTitle(new Title { Key = "Balance:InstrumentTitle" });
                content.AppendParameter(new Parameter { Key = "Balance:InstrumentType", Value = InstrumentType });
                content.AppendParameter(new Parameter { Key = "Balance:SerialNumber", Value = SrNumber });
                content.AppendParameter(new Parameter { Key = "Base:SoftwareVersion", Value = SwVersion });

                _recordService.AppendPart(content);

                _recordService.FinishRecord(taskName);
            }
            catch (Exception ex)
            {
                Logger.Error("Record creation threw an exception", ex);
            }
        }


      
    }
}
