/*
 * Base class for an activity that sends one string value to a connected device and records it.
 * Initialization fails unless the core is connected. After that, a caller sets StringValue and
 * calls Execute. Execute moves State to Loading, passes the value to the communication's
 * SetSerialNumberAsync on a worker thread, marks the result successful, writes a record and moves
 * State to Finished. Any exception in that sequence sets the result to failed and State to Error.
 * State changes are announced through property-change notification, which the view model uses to
 * refresh its commands.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData
{
    public abstract class DrabeBexModifyDataActivity : Activity.BaseActivity
    {
        #region Fields

        private readonly ICore _core;
        private readonly IRecordService _recordService;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        protected PropertyType ActPropertyType;
        private SingleStringBaseProperty _singleStringProperty;
        private ModifyDataState _state;
        /// <summary>
        /// Value sent to the device and written into the record. It must be set before Execute,
        /// because both SetValue and CreateRecord read it.
        /// </summary>
        public string StringValue;

        #endregion Fields

        #region Properties


        public abstract string PropertyName { get; }

        /// <summary>
        /// Used as the Title key of the record that CreateRecord builds.
        /// </summary>
        protected abstract string RecordKeyPropertyName { get; }

        /// <summary>
        /// Used as the key of the record parameter that holds StringValue. It stays
        /// "Activities:New" unless a derived class overrides it.
        /// </summary>
        protected virtual string RecordKeyLabelName { get; } = "Activities:New";

        public override string Name
        {
            get { return "DrabeBexModifyDataActivity"; }
        }

        protected ICore Core
        {
            get { return _core; }
        }

        /// <summary>
        /// Reads SingleStringProperty, which a derived class assigns through the protected setter.
        /// </summary>
        public override bool HasUnsavedData
        {
            get { return SingleStringProperty.HasUnsavedData; }
        }

        public SingleStringBaseProperty SingleStringProperty
        {
            get { return _singleStringProperty; }
            protected set { _singleStringProperty = value; }
        }

        public ModifyDataState State
        {
            get { return _state; }

            // Assigning the current value does nothing, so listeners are notified only on a real
            // state change.
            protected set
            {
                if (value == _state)
                {
                    return;
                }

                _state = value;
                RaisePropertyChanged(nameof(State));
            }
        }

        #endregion Properties

        #region Constructors

        protected DrabeBexModifyDataActivity(ICore core, IDrabeBexCommunication drabeBexCommunication, IRecordService recordService)
        {
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }

            if (drabeBexCommunication == null)
            {
                throw new ArgumentNullException(nameof(drabeBexCommunication));
            }

            if (recordService == null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }

            _core = core;
            _recordService = recordService;
            _drabeBexCommunication = drabeBexCommunication;
        }

        /// <summary>
        /// The connection check runs before base initialization, so an unconnected core stops
        /// initialization with ConnectionRequiredException.
        /// </summary>
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            if (_core.CoreState != CoreState.Connected)
            {
                throw new ConnectionRequiredException();
            }

            return base.OnInitializeAsync(cancellationToken);
        }

        #endregion Constructors

        #region Methods

        public virtual async Task Execute()
        {
            // Once an earlier run has failed, Execute does not retry. It only raises completion.
            // For example, a first call fails and sets Error; the view model still allows Proceed
            // in Error, and the second call ends the activity.
            if (State == ModifyDataState.Error)
            {
                RaiseCompleted();
                return;
            }

            try
            {
                State = ModifyDataState.Loading;

                // Task.Run unwraps the async lambda, so the await lasts until SetSerialNumberAsync
                // completes, and its exceptions reach the catch below.
                await Task.Run(() => SetValue(CancellationTokenSource.Token));
                // Result is set before CreateRecord, so if writing the record throws, the catch
                // replaces Success with Failed.
                Result = ExecutorResult.Success;

                CreateRecord();

                State = ModifyDataState.Finished;

                RaiseCompleted();
            }
            catch (Exception)
            {
                // The exception is not rethrown and completion is not raised here; the activity
                // waits in Error for another Execute call.
                Result = ExecutorResult.Failed;

                State = ModifyDataState.Error;
            }
        }

        private async Task SetValue(CancellationToken cancellationToken)
        {
            await _drabeBexCommunication.SetSerialNumberAsync(cancellationToken, StringValue);
        }

        public virtual void Reset()
        {
        }

        protected virtual void CreateRecord()
        {
            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title {Key = RecordKeyPropertyName});
            
            formattedResult.AppendParameter(new Parameter
                                            {
                                                Key = RecordKeyLabelName,
                                                Value = StringValue
                                            });

            // The record is opened, filled and closed in this order. It is named by the runtime
            // type's full name, so each derived activity gets its own record name.
            _recordService.StartRecord(GetType().FullName);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord(null);
        }


        #endregion Methods
    }
}
