/*
 * Runs the shared baseline flatness workflow for the BaselineFlatnessAdditionalAsLeft test type;
 * the base activity does all the work, and the constructor only passes on its services.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Test.BaselineFlatness;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BaselineFlatnessAdditionalAsLeft
{
    public class BaselineFlatnessAdditionalAsLeftTestActivity : BaselineFlatnessTestBaseActivity
    {

        /// <summary>
        /// Choosing this test type is the only difference from BaselineFlatnessTestActivity.
        /// </summary>
        protected override OsmanthusTest TestType => OsmanthusTest.BaselineFlatnessAdditionalAsLeft;

        public BaselineFlatnessAdditionalAsLeftTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
        }

    }
}
