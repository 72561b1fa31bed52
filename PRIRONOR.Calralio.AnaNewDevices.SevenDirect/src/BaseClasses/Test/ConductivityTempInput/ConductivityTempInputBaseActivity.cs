/*
 * Sets up an abstract executor activity for the conductivity input test with temperature, whose
 * test type is SevenDirectTest.ConductivityTempNtc30kOhm. Unlike the conductivity-only activity,
 * it fills two tool slots: the temperature tool with the meter calibration kit text, and the
 * resistance tool with the conductivity calibration kit text. Activation sets the method name, the
 * test format and an empty method comment before the base runs. The later activated step sets the
 * tool file count to two before passing on to the base.
 */
using System;
using PRIRONOR.Calralio.Record;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.ConductivityTempInput
{
    public abstract class ConductivityTempInputBaseActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId
        {
            get { return "Activities:ConductivityTempInputTitle"; }
        }

        public override string ActivityNameTextIdForRecords
        {
            get { return "Activities:ConductivityTempInputTest"; }
        }

        protected override SevenDirectTest TestType
        {
            get { return SevenDirectTest.ConductivityTempNtc30kOhm; }
        }

        /// <summary>
        /// Tool texts and tool types pair by slot. Slot 1 is the meter kit with the temperature
        /// tool, and slot 2 is the conductivity kit with the resistance tool.
        /// </summary>
        public override String ToolText1
        {
            get { return Properties.AnaSevenText.MeterCalibrationKit; }
        }

        public override String ToolText2
        {
            get { return Properties.AnaSevenText.ConductivityCalibrationKit; }
        }

        public override EServiceTool ServiceToolType1
        {
            get {return EServiceTool.eServiceTool_Temperature; }
        }

        public override EServiceTool ServiceToolType2
        {
            get {return EServiceTool.eServiceTool_Resistance; }
        }

        #region Lifetime

        public ConductivityTempInputBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Values are set before awaiting the base so they are already in place while the base
        /// activation runs.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            MethodName = "SpHSDCalConT";
            ActualDataClassFormat = DataClassFormat.TestFormat;
            MethodComment = "";
            await base.OnActivateAsync(cancellationToken);
        }

        /// <summary>
        /// The count of two matches the two tool slots declared above. It is set before the base
        /// handler is awaited.
        /// </summary>
        protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
        {
            AmountOfToolFiles = 2;
            await base.OnActivatedAsync(cancellationToken);
        }

        #endregion
    }
}
