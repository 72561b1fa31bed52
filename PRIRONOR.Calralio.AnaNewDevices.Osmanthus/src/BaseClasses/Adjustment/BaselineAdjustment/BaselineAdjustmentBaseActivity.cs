/*
 * Shared base for both baseline adjustment activities. On activation it sets what the executor
 * needs: method name SANUVEPAdjBL, no data class format, an empty comment and zero tool files. It
 * then continues into AdjustmentBaseActivity's activation. For the record it appends a results
 * title followed by one parameter holding the result, and subclasses only choose the OsmanthusTest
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

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Adjustment.BaselineAdjustment
{
    public abstract class BaselineAdjustmentBaseActivity : AdjustmentBaseActivity
    {
        public override string ActivityNameTextId => "Osmanthus:BaselineAdjustmentTitle";

        public BaselineAdjustmentBaseActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService)
        {
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // initialize needless parameters
            this.AmountOfToolFiles = 0;

            // needed for Executor
            this.MethodName = "SANUVEPAdjBL";
            this.ActualDataClassFormat = DataClassFormat.NoFormat;
            this.MethodComment = "";

            // Awaited last, so the base activation runs with the values assigned above already in
            // place.
            await base.OnActivateAsync(cancellationToken);
        }

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            formattedResult.AppendTitle(new Title() { Key = "Activities:Results" });
            // The parameter key reuses the activity title text id. The value is the translation
            // key that EnumToTranslatableKey derives from this.Result, not the raw result.
            formattedResult.AppendParameter(new TranslatableParameter() { Key = "Osmanthus:BaselineAdjustmentTitle", Value = EnumToTranslatableKey.GetKey(this.Result) });
        }
    }
}
