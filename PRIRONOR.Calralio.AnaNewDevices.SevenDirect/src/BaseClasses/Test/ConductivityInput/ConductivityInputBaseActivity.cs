/*
 * Sets up an abstract executor activity for the conductivity resistance input test. It supplies
 * fixed text ids, the test type SevenDirectTest.ConductivityResistanceInput, and a single service
 * tool, the resistance tool, shown with the conductivity calibration kit text. During activation
 * it fills in the method name, the data class format and the method comment, and only then hands
 * control to the executor base.
 */
using System;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.DataManager;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Executor;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Test.ConductivityInput
{
    public abstract class ConductivityInputBaseActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId
        {
            get { return "Activities:ConductivityInputTitle"; }
        }

        public override string ActivityNameTextIdForRecords
        {
            get { return "Activities:ConductivityInputTest"; }
        }

        protected override SevenDirectTest TestType
        {
            get { return SevenDirectTest.ConductivityResistanceInput; }
        }

        public override String ToolText1
        {
            get { return Properties.AnaSevenText.ConductivityCalibrationKit; }
        }

        /// <summary>
        /// Only the first tool slot is overridden here. The conductivity temperature activity also
        /// fills the second slot.
        /// </summary>
        public override EServiceTool ServiceToolType1
        {
            get {return EServiceTool.eServiceTool_Resistance; }
        }

        #region Lifetime

        public ConductivityInputBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The three values are assigned before the base activation is awaited. Moving them after
        /// the call would leave them unset while the base activation runs.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            MethodName = "SpHSDCalConR";
            ActualDataClassFormat = DataClassFormat.TestFormat;
            MethodComment = "Hallo";
            await base.OnActivateAsync(cancellationToken);
        }

        #endregion
    }
}
