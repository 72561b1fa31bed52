/*
 * Binds the SevenDirect visual-checks-and-cleaning activity to its shared base. The constructor
 * takes the instrument, electrode arm and sensor checklists plus the core, device communication
 * and record services, and hands each straight to VisualChecksAndCleaningBaseActivity without
 * adding behaviour.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Checklist.VisualChecksAndCleaning
{
    public class VisualChecksAndCleaningActivity : VisualChecksAndCleaningBaseActivity
    {
        public VisualChecksAndCleaningActivity(IInstrumentChecklist instrumentChecklist, IElectrodeArmChecklist electrodeArmChecklist, ISensorChecklist sensorChecklist, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) 
            : base(instrumentChecklist, electrodeArmChecklist, sensorChecklist, core, deviceCommunication, recordService)
        {
        }
    }
}
