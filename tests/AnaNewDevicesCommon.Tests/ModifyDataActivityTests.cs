/*
 * Tests ModifyDataActivity through PumpSpeedActivity, which edits the pump/speed property of the
 * instrument from InstrumentConnection and reports to a Records spy. A successful Execute writes
 * the new value, records it and raises Completed. A refused write leaves the activity in Error
 * with no record, and the next Execute completes it. InitializeAsync throws while the core is
 * disconnected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication.EthernetCommunication;
using PRIRONOR.Calralio.Record;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Tests
{
    public class ModifyDataActivityTests : IDisposable
    {
        private readonly InstrumentConnection _instrument = new InstrumentConnection();
        private readonly Records _records = new Records();
        private readonly PumpSpeedActivity _activity;
        /// <summary>
        /// Set by the activity's Completed event, so tests can wait for Execute to end.
        /// </summary>
        private readonly ManualResetEventSlim _completed = new ManualResetEventSlim();

        public ModifyDataActivityTests()
        {
            _activity = new PumpSpeedActivity(_instrument.Core, new EthernetDeviceCommunication(_instrument.Core), _records);
            _activity.Completed += (sender, e) => _completed.Set();
        }

        public void Dispose()
        {
            _instrument.Dispose();
        }

        [Fact]
        public async Task NewValueIsWrittenToTheDeviceAndRecorded()
        {
            await _activity.InitializeAsync();
            // NewValue is text; with ValueIsInteger set, "40" is written to the instrument as the
            // integer 40.
            _activity.SingleStringProperty.NewValue = "40";

            _activity.Execute();

            Assert.True(_completed.Wait(10000));
            Assert.Equal(40, _instrument.Instrument.Properties["pump/speed"].ValueInt32);
            Assert.Equal((ExecutorResult.Success, ModifyDataState.Finished), (_activity.Result, _activity.State));
            var record = (FormattedResult)Assert.Single(_records.Parts);
            Assert.Equal("40", record.Items.OfType<Parameter>().Single().Value);
            Assert.Equal(typeof(PumpSpeedActivity).FullName, _records.Type);
        }

        [Fact]
        public async Task ValueTheDeviceRefusesEndsInErrorAndTheNextProceedCompletes()
        {
            await _activity.InitializeAsync();
            // Makes the activity write the value as text, so "fast" goes to the instrument
            // unchanged and is refused.
            _activity.WriteAsText = true;
            _activity.SingleStringProperty.NewValue = "fast";

            _activity.Execute();

            Assert.True(SpinWait.SpinUntil(() => _activity.State == ModifyDataState.Error, 10000));
            Assert.Equal(ExecutorResult.PlaybackError, _activity.Result);
            // The instrument keeps its starting value of 10, and nothing was recorded.
            Assert.Equal(10, _instrument.Instrument.Properties["pump/speed"].ValueInt32);
            Assert.Empty(_records.Parts);
            // A second Execute while in the Error state completes the activity.
            _activity.Execute();
            Assert.True(_completed.Wait(10000));
        }

        [Fact]
        public async Task StartWithoutAConnectedDeviceIsRefused()
        {
            _instrument.Core.CoreState = CoreState.Disconnected;

            await Assert.ThrowsAsync<ConnectionRequiredException>(() => _activity.InitializeAsync());
        }

        /// <summary>
        /// Fixes the property address and record key and starts with the value 10, matching the
        /// instrument's starting pump speed.
        /// </summary>
        private class PumpSpeedActivity : ModifyDataActivity
        {
            public PumpSpeedActivity(ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
                : base(core, deviceCommunication, recordService)
            {
                ValueIsInteger = true;
                SingleStringProperty = new SingleStringProperty(new StringProperty("Pump speed", "10", "10"));
            }

            /// <summary>
            /// Write-only switch between integer and text writes, for the refusal test.
            /// </summary>
            public bool WriteAsText
            {
                set => ValueIsInteger = !value;
            }

            public override string PropertyName => "Pump speed";

            protected override string PropertyAddress => "pump/speed";

            protected override string RecordKeyPropertyName => "Activities:PumpSpeed";
        }

        /// <summary>
        /// Keeps only the record type and the appended parts; finishing a record and adding
        /// conversions do nothing here.
        /// </summary>
        private class Records : IRecordService
        {
            public string Type { get; private set; }

            public List<object> Parts { get; } = new List<object>();

            public void StartRecord(string type) => Type = type;

            public void FinishRecord(string taskName = null)
            {
            }

            public void FinishRecord(PRIRONOR.Calralio.DSM.Arm.V1.Device device, string taskName)
            {
            }

            public void AppendPart(object part) => Parts.Add(part);

            public void AddConversion<T>(ConversionDelegate<T> conversion)
            {
            }

            public void AddConversionDictionary(IDictionary<Type, Delegate> dictionary)
            {
            }
        }
    }
}
