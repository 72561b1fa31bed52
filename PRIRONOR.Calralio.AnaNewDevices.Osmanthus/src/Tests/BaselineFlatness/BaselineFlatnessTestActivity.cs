/*
 * Binds the shared baseline flatness workflow to the BaselineFlatness test type;
 * BaselineFlatnessTestBaseActivity does all the work, and the constructor only passes on its
 * services.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.BaselineFlatness;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BaselineFlatness
{
    public class BaselineFlatnessTestActivity : BaselineFlatnessTestBaseActivity
    {
        /// <summary>
        /// This is the only override, and it picks which test the inherited workflow runs.
        /// </summary>
        protected override OsmanthusTest TestType => OsmanthusTest.BaselineFlatness;

        public BaselineFlatnessTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
        }
    }
}
