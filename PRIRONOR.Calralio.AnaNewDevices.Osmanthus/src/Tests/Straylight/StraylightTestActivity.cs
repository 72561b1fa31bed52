/*
 * Straylight test that uses one stray-light reference tool file and reports a single result row.
 * OnActivateAsync sets the method settings before the base activation, and the ToolText1 and
 * ReferenceMaterialType1 overrides describe that one tool file. AddResultsToRecord reads a
 * MFStrayLightOutputRecord from the PdkDb file at the given path. It then writes a results title,
 * a table header whose column keys come from OsmanthusTableHelper for this test type, and one row
 * of four values.
 */
#region Using Directives

using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.Straylight
{
    public class StraylightTestActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId { get; } = "Osmanthus:StraylightTitle";
        protected override OsmanthusTest TestType => OsmanthusTest.Straylight;
        /// <summary>
        /// Both overrides describe the first tool file, the only one counted once OnActivateAsync
        /// sets AmountOfToolFiles to 1.
        /// </summary>
        public override string ToolText1 => OsmanthusText.StrayLight;
        public override EFilterType ReferenceMaterialType1 => EFilterType.eFilterType_StrayLight;

        #region Construction and Destruction

        public StraylightTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        /// <summary>
        /// Settings are assigned before awaiting the base activation, so the base already sees one
        /// tool file and this method name; MethodComment is cleared to empty.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            AmountOfToolFiles = 1;
            MethodName = "SANUVEPPTSL";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";

            await base.OnActivateAsync(cancellationToken);
        }

        #endregion

        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            // The first resource of the loaded PdkDb must be a MFStrayLightOutputRecord; otherwise
            // the cast throws InvalidCastException before anything is appended.
            MFStrayLightOutputRecord r = (MFStrayLightOutputRecord) PdkDbUtility.LoadPdkDb(fullPath).resources[0];

            formattedResult.AppendTitle(new Title
                                        {
                                            Key = "Activities:Results"
                                        });

            // Column keys are looked up by TestType, so the header follows the layout registered
            // for the Straylight test.
            formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidth
                                              {
                                                  Keys = OsmanthusTableHelper.GetResultsTableColumnsKeysForRecords(TestType)
                                              });
            // The four values are placed in a fixed order: wavelength, stray light and limit, each
            // merged with its own unit field by GetMergedValueAndUnitString, then the overall
            // status as a key from GetKey. They must line up with the column keys returned for
            // this test type.
            formattedResult.AppendTableRow(new TableRowFixedEqualWidth
                                           {
                                               Values = new[]
                                                        {
                                                            r.main_results.wavelength
                                                             .GetMergedValueAndUnitString(r.main_results.wavelength_unit),
                                                            r.main_results.stray_light
                                                             .GetMergedValueAndUnitString(r.main_results.stray_light_unit),
                                                            r.main_results.limit
                                                             .GetMergedValueAndUnitString(r.main_results.limit_unit),
                                                            r.main_results.overall_status.GetKey()
                                                        }
                                           });
        }
    }
}
