/*
 * Shared base for both dark current adjustment activities. On activation it sets the executor
 * inputs: method name SANUVEPAdjDC, no data class format, an empty comment and zero tool files. It
 * then continues into AdjustmentBaseActivity's activation. It writes the result to the record as
 * one translated parameter under a results title, and subclasses only pick the OsmanthusTest
 * value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor; // DataClassFormat
using PRIRONOR.Calralio.Localization; // EnumToTranslatableKey
using PRIRONOR.Calralio.Record; // FormattedResult, Title, TranslatableParameter, IRecordService

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment.DarkCurrent
{
    public abstract class DarkCurrentAdjustmentBaseActivity : AdjustmentBaseActivity
    {
        public override string ActivityNameTextId => "Osmanthus:DarkCurrentTitle";

        public DarkCurrentAdjustmentBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // initialize needless parameters
            this.AmountOfToolFiles = 0;

            // needed for Executor
            this.MethodName = "SANUVEPAdjDC";
            this.ActualDataClassFormat = DataClassFormat.NoFormat;
            this.MethodComment = "";

            // Awaited after the assignments, so the base activation sees the executor settings
            // already made.
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            formattedResult.AppendTitle(new Title() { Key = "Activities:Results" });
            // The key is the same text id as ActivityNameTextId. The value is the translation key
            // for this.Result, so the record holds a localizable result.
            formattedResult.AppendParameter(new TranslatableParameter() { Key = "Osmanthus:DarkCurrentTitle", Value = EnumToTranslatableKey.GetKey(this.Result) });
        }
    }
}
