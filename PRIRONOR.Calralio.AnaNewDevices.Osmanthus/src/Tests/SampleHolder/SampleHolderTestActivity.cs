/*
 * Sample holder test that runs with no reference tool file and turns a device result database into
 * report entries. OnActivateAsync fills in the method settings before the base activation runs.
 * AddResultsToRecord receives the path of a PdkDb file and reads one cuvette record from it. It
 * then appends a results title followed by twelve translatable parameters: an overall verdict,
 * then three carousel groups, each followed by its holder positions.
 */
#region Using Directives

using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.PdkDb.Data.Osmanthus;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Record;

#endregion

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.SampleHolder
{
    public class SampleHolderTestActivity : ExecutorBaseActivity
    {
        public override string ActivityNameTextId { get; } = "Osmanthus:SampleHolderTitle";
        protected override OsmanthusTest TestType => OsmanthusTest.SampleHolder;

        #region Construction and Destruction

        public SampleHolderTestActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
        }

        /// <summary>
        /// All four settings are assigned before awaiting the base activation, so they are already
        /// in place when the base runs; AmountOfToolFiles is 0 so no tool file is counted, and
        /// MethodComment is cleared to an empty string.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            AmountOfToolFiles = 0;
            MethodName = "SANUVEPOTHol";
            ActualDataClassFormat = DataClassFormat.NoFormat;
            MethodComment = "";

            await base.OnActivateAsync(cancellationToken);
        }

        #endregion

        /// <summary>
        /// Loads the PdkDb at fullPath and treats its first resource as a
        /// ServiceOperationTest_CuvetteRecord; if that resource has another type, the cast throws
        /// InvalidCastException before anything is appended to formattedResult.
        /// </summary>
        protected override void AddResultsToRecord(FormattedResult formattedResult, string fullPath)
        {
            ServiceOperationTest_CuvetteRecord r =
                (ServiceOperationTest_CuvetteRecord) PdkDbUtility.LoadPdkDb(fullPath).resources[0];

            formattedResult.AppendTitle(new Title
                                        {
                                            Key = "Activities:Results"
                                        });
            // Each Value is the key returned by GetKey on a record field rather than the raw field
            // value; the overall holder verdict is added first, ahead of the groups.
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetteHolderTestOverall",
                                                Value = r.Cuvette_holder_test.GetKey()
                                            });

            // First carousel group: the 10 mm and 16 mm holder entry, followed by its three
            // positions (two 10 mm results and one 16 mm result).
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetteCarousel1016",
                                                Value = r.Cell_holder_10mm_and_16mm.GetKey()
                                            });
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetterHolder10mm1",
                                                Value = r.Result_10mm_1.GetKey()
                                            });
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetterHolder10mm2",
                                                Value = r.Result_10mm_2.GetKey()
                                            });
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetterHolder16mm",
                                                Value = r.Result_16mm.GetKey()
                                            });

            // Second group: the 20 mm and 30 mm holder entry, then its two position results.
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetteCarousel2030",
                                                Value = r.Cell_holder_20mm_and_30mm.GetKey()
                                            });
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetterHolder20mm",
                                                Value = r.Result_20mm.GetKey()
                                            });
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetterHolder30mm",
                                                Value = r.Result_30mm.GetKey()
                                            });

            // Third group: the 40 mm, 50 mm and 1 inch holder entry, then its three position
            // results, which end the twelve parameters.
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetteCarousel40501",
                                                Value = r.Cell_holder_40mm_50mm_1inch.GetKey()
                                            });
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetterHolder40mm",
                                                Value = r.Result_40mm.GetKey()
                                            });
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetterHolder50mm",
                                                Value = r.Result_50mm.GetKey()
                                            });
            formattedResult.AppendParameter(new TranslatableParameter
                                            {
                                                Key = "Osmanthus:CuvetterHolder1in",
                                                Value = r.Result_1inch.GetKey()
                                            });
        }
    }
}
