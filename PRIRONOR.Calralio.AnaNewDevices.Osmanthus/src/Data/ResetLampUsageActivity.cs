/*
 * Resets the lamp usage counter. During initialization it reads the current integer usage from the
 * device and builds a string property that has "0" as its default. When a record is created and a
 * customer report handler has been set, it also adds a report section with the value before the
 * reset and zero after it. The handler therefore has to be set before the record is created. A
 * failed read leaves an empty property and puts the activity into its error state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Record;


namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    public class ResetLampUsageActivity : ModifyDataActivity, IReportActivity
    {
        private ICustomerReportFileHandler _customerReportFileHandler;
        private bool _needsCustomerReportEntry;

        public override string Name => OsmanthusText.ResetLampUsageTitle;
        public override string PropertyName => OsmanthusText.ResetLampUsageTitle;
        protected override string PropertyAddress => OsmanthusConstants.LampUsagePropertyAddress;

        protected override string RecordKeyPropertyName => "Osmanthus:LampUsagePropertyName";

        /// <summary>
        /// Marks the property value as an integer for the base class.
        /// </summary>
        public ResetLampUsageActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService) : base(core, deviceCommunication, recordService) =>
            ValueIsInteger = true;

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            try
            {
                var defaultValue = "0";
                // The reading is unboxed to int; any other type throws and goes to the catch.
                var currentValue = ((int)await DeviceCommunication.GetProperty(cancellationToken, PropertyAddress))
                    .ToString();

                var property = new LampUsageProperty(PropertyName, defaultValue, currentValue);
                SingleStringProperty = new SingleStringProperty(property);
                Reset();
            }
            catch (Exception)
            {
                LampUsageProperty property = new LampUsageProperty(PropertyName, string.Empty, string.Empty);
                SingleStringProperty = new SingleStringProperty(property);
                Result = ExecutorResult.Error;
                State = ModifyDataState.Error;
            }
        }

        /// <summary>
        /// Restores the property's values and sets the state back to Initializing without reading
        /// the device again.
        /// </summary>
        public override void Reset()
        {
            SingleStringProperty.Reset();
            State = ModifyDataState.Initializing;
        }

        public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            // Passing a null handler turns reporting off, so later records skip the report entry.
            _needsCustomerReportEntry = customerReportFileHandler != null;
            _customerReportFileHandler = customerReportFileHandler;
        }

        protected override void CreateRecord()
        {
            // The base record is written first; the report entry is added only when a handler has
            // been set.
            base.CreateRecord();

            if (_needsCustomerReportEntry)
            {
                CreateCustomerReportEntry();
            }
        }

        private void CreateCustomerReportEntry()
        {
            var section = new Section(OsmanthusTest.ResetLampUsage.ToString(), "", Result.ToString());
            var table = TableBuilder.createTable("ResetLampUsage", OsmanthusText.SetOrResetLampUsage, " ", OsmanthusText.BeforeSetLampUsage, OsmanthusText.AfterSetLampUsage);
            // The before column shows the value read during initialization, and the after column
            // is the literal zero. For example, a reading of 1234 gives "1234 " plus the hours
            // text, then "0 " plus the hours text.
            TableBuilder.addDataRowToTable((Table)table, "", "", OsmanthusText.LampUsage, $"{SingleStringProperty.CurrentValue} {OsmanthusText.Hours}", $"0 {OsmanthusText.Hours}");
            section.addChild(ref table);

            _customerReportFileHandler.AddDataToFile(section);
        }
    }
}
