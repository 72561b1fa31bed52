/*
 * Lets the user read and change a connected instrument's device type and rack type, then writes
 * both back and records the result. Initialization asks the communication layer which function
 * board is present (KF first, then PX, otherwise GT), reads the current device and rack types and
 * the instrument info, and builds the choice lists from board and model name. The
 * SelectedDeviceType setter rebuilds RackTypes, and that rebuild keeps or replaces
 * SelectedRackType, so a device change can move the rack selection. Execute sends both types,
 * derives Result, writes a record and raises completion; HasUnsavedData compares the selections
 * with the values captured during initialization.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.DeviceTypeRackType
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
    using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData;
    using ModifyDataState = PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData.ModifyDataState;
    using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
    using PRIRONOR.Calralio.Properties;
    using PRIRONOR.Calralio.Record;

    using jalraRio;

    public class DeviceTypeRackTypeActivity : DrabeBexModifyDataActivity
    {
        // =============================================================
        #region Private data

        private readonly ICore _core;

        private IRecordService _recordService;
        private DrabeBexInstrumentInfo _instrumentInfo;
        /// <summary>
        /// Initial device and rack types are captured during initialization and only read by
        /// HasUnsavedData.
        /// </summary>
        private EModernTimes_DeviceType _initialDeviceType;
        private EModernTimes_DeviceType _selectedDeviceType;
        private EModernTimes_RackType _initialRackType;
        private EModernTimes_RackType selectedRackType;
        /// <summary>
        /// Set only in some branches of GenerateDeviceTypesCollection; the view model compares it
        /// with SelectedDeviceType to decide whether to add the connect-the-device line to its
        /// instruction.
        /// </summary>
        private EModernTimes_DeviceType storedDeviceType;
        private readonly IDrabeBexCommunication _drabeBexCommunication;
        /// <summary>
        /// Board flags filled by OnInitializeAsync: at most one is true, and exactly one once both
        /// detection calls have returned, because PX is queried only without KF and GT is the
        /// fallback.
        /// </summary>
        private bool _hasPxBoard;
        private bool _hasKfBoard;
        private bool _hasGtBoard;

        #endregion
        // End of private data ======================================================

        // ==============================================================
        #region Properties

        public override string Name => DrabeBexText.SetDeviceTypeTitle;

        public override string PropertyName => CommonBaseClassesText.LoadSerialNumberTitle;

        public ObservableCollection<EModernTimes_DeviceType> DeviceTypes { get; } = new ObservableCollection<EModernTimes_DeviceType>();

        public ObservableCollection<EModernTimes_RackType> RackTypes { get; } = new ObservableCollection<EModernTimes_RackType>();

        public EModernTimes_DeviceType SelectedDeviceType
        {
            get
            {
                return this._selectedDeviceType;
            }

            set
            {
                // GenerateRackTypesCollection works from its argument, not the field, so it can
                // run before the assignment; it raises "State" instead of its own name, and the
                // view model re-raises State on any activity change anyway.
                this.GenerateRackTypesCollection(value);
                this._selectedDeviceType = value;
                this.RaisePropertyChanged("State");
            }
        }

        public EModernTimes_RackType SelectedRackType
        {
            get
            {
                return this.selectedRackType;
            }

            set
            {
                this.selectedRackType = value;
                this.RaisePropertyChanged("SelectedRackType");
            }
        }

        public EModernTimes_DeviceType StoredDeviceType
        {
            get
            {
                return this.storedDeviceType;
            }

            set
            {
                this.storedDeviceType = value;
                this.RaisePropertyChanged("StoredDeviceType");
            }
        }

        protected override string RecordKeyPropertyName => "Activities:SerialNumber";

        #endregion // End of properties
        // End of properties =========================================================

        // =================================================================================
        #region Constructor

        /// <summary>
        /// DeviceTypeRackTypeActivity
        /// </summary>
        public DeviceTypeRackTypeActivity(ICore core, IDrabeBexCommunication drabeBexCommunication, IRecordService recordService)
            : base(core, drabeBexCommunication, recordService)
        {
            this.ActPropertyType = PropertyType.SerialNumber;
            this._drabeBexCommunication = drabeBexCommunication;
            this._recordService = recordService;
            this._core = core;
        }

        #endregion // End of constructor
        //  End of constructor ========================================================

        /// <summary>
        /// OnInitializeAsync
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Default "0" and an empty current value; Reset at the end of successful
            // initialization resets this property.
            var property = new DeviceTypeProperty(this.PropertyName, "0", "");

            this.SingleStringProperty = new SingleStringProperty(property);

            try
            {
                // Two tokens are used: the activity's own CancellationTokenSource governs whether
                // Task.Run starts the work, while the method's token is passed to the device call;
                // a cancelled start ends in the catch below.
                var hasKf = await Task.Run(async () => await this._drabeBexCommunication.HasKfFunctionBoardAsync(cancellationToken), this.CancellationTokenSource.Token);
                if (hasKf)
                {
                    this._hasKfBoard = true;
                }
                else
                {
                    var hasPx = await Task.Run(async () => await this._drabeBexCommunication.HasPxFunctionBoardAsync(cancellationToken), this.CancellationTokenSource.Token);
                    if (hasPx)
                    {
                        this._hasPxBoard = true;
                    }
                }

                // Neither KF nor PX detected, so the instrument is treated as GT, which later
                // offers GT_Pro and GT_Max.
                if (!this._hasPxBoard && !this._hasKfBoard)
                {
                    this._hasGtBoard = true;
                }

                var activDeviceType = await Task.Run(async () => await this._drabeBexCommunication.DetectDeviceType(cancellationToken), this.CancellationTokenSource.Token);
                // Assigning the detected type already rebuilds RackTypes; a type with no case in
                // that switch leaves the list empty, First() throws InvalidOperationException and
                // the catch puts the activity into Error.
                this.SelectedDeviceType = activDeviceType;
                // Captured before GenerateDeviceTypesCollection may replace the selection, so such
                // a replacement shows up as unsaved data.
                this._initialDeviceType = this.SelectedDeviceType;

                var activRackType = await Task.Run(async () => await this._drabeBexCommunication.DetectRackType(cancellationToken), this.CancellationTokenSource.Token);
                // Overwrites the rack that the rebuild at 164 picked with the rack actually
                // reported by the instrument.
                this.SelectedRackType = activRackType;
                // Captured before the check at 174: if the detected rack is not offered for the
                // selected device, 174 swaps in the first offered rack and HasUnsavedData becomes
                // true right after initialization.
                this._initialRackType = this.SelectedRackType;

                // The device list is awaited, so in the PX test path HwDetectionCheck completes
                // before the next line and Reset run.
                await this.GenerateDeviceTypesCollection();
                // Rebuilds the rack list for the possibly changed device selection; e.g. detected
                // GT_Pro with TWIST_Hood_V3 keeps that rack, while a switch to GT_Max replaces it
                // with GT_Max_Hood_V3.
                this.GenerateRackTypesCollection(this.SelectedDeviceType);

                // CreateRecord later reads the software version from this info.
                this._instrumentInfo = await Task.Run(async () => await this._drabeBexCommunication.GetInstrumentInfoAsync(cancellationToken), this.CancellationTokenSource.Token);

                // Reset, and with it the Editing state, is reached only when every step above
                // succeeded.
                this.Reset();
            }
            catch (Exception ex)
            {
                // Any failure leaves Result and State at Error; the base initialization still runs
                // below in both cases.
                this.Result = ExecutorResult.Error;
                this.State = ModifyDataState.Error;
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        /// <summary>
        /// Fills DeviceTypes from the detected board, the current selection and the connection's
        /// model name, and may change SelectedDeviceType and StoredDeviceType on the way. Must run
        /// after SelectedDeviceType holds the detected type and after the board flags are set.
        /// </summary>
        private async Task GenerateDeviceTypesCollection()
        {
            this.DeviceTypes.Clear();

            // KF boards offer only the current type and only if it is AIR or LMK; any other
            // detected type leaves the list empty.
            if (this._hasKfBoard)
            {
                if (this.SelectedDeviceType == EModernTimes_DeviceType.DrabeBex_AIR)
                {
                    this.DeviceTypes.Add(EModernTimes_DeviceType.DrabeBex_AIR);
                    this.StoredDeviceType = this.SelectedDeviceType;
                }
                else if (this.SelectedDeviceType == EModernTimes_DeviceType.DrabeBex_LMK)
                {
                    this.DeviceTypes.Add(EModernTimes_DeviceType.DrabeBex_LMK);
                    this.StoredDeviceType = this.SelectedDeviceType;
                }
            }

            if (this._hasPxBoard)
            {
                // to provide the Untypified executable but with enabled PX board
                if (this._core.Connection.DeviceIdentification.ModelName == "DrabeBex Untypified" ||
                    this._core.Connection.DeviceIdentification.ModelName.ToLower().Contains("test"))
                {
                    // The component list from the hardware check picks one PX variant, tested in
                    // order: missing FLM_BOARD_TYPE, then FLM_BOARD_TYPE2, then HW_REVERSION, else
                    // PX_200. Each branch selects its type, which rebuilds RackTypes, but leaves
                    // StoredDeviceType unchanged.
                    var nozzleDetectionCheck = await this._drabeBexCommunication.HwDetectionCheck(this.CancellationTokenSource.Token);
                    if (!nozzleDetectionCheck.componentList.ContainsKey(EDrabeBexErrorSource.IMN2_FLM_BOARD_TYPE))
                    {
                        this.DeviceTypes.Add(EModernTimes_DeviceType.DrabeBex_PX_60_MLP);
                        this.SelectedDeviceType = EModernTimes_DeviceType.DrabeBex_PX_60_MLP;
                    }
                    else if (nozzleDetectionCheck.componentList.ContainsKey(EDrabeBexErrorSource.IMN2_FLM_BOARD_TYPE2))
                    {
                        this.DeviceTypes.Add(EModernTimes_DeviceType.DrabeBex_PX_Generic);
                        this.SelectedDeviceType = EModernTimes_DeviceType.DrabeBex_PX_Generic;
                    }
                    else if (nozzleDetectionCheck.componentList.ContainsKey(EDrabeBexErrorSource.IMN2_FLM_BOARD_HW_REVERSION))
                    {
                        this.DeviceTypes.Add(EModernTimes_DeviceType.DrabeBex_Dental);
                        this.SelectedDeviceType = EModernTimes_DeviceType.DrabeBex_Dental;
                    }
                    else
                    {
                        this.DeviceTypes.Add(EModernTimes_DeviceType.DrabeBex_PX_200);
                        this.SelectedDeviceType = EModernTimes_DeviceType.DrabeBex_PX_200;
                    }
                }
                else
                {
                    // On other PX models the list holds only the detected type, so no other type
                    // can be chosen.
                    this.DeviceTypes.Add(this.SelectedDeviceType);
                    this.StoredDeviceType = this.SelectedDeviceType;
                }
            }

            if (this._hasGtBoard)
            {
                // A calibrator keeps only its own type; any other GT selection is mapped from the
                // model name below.
                if (this.SelectedDeviceType == EModernTimes_DeviceType.DT_Calibrator)
                {
                    this.DeviceTypes.Add(EModernTimes_DeviceType.DT_Calibrator);
                    this.StoredDeviceType = this.SelectedDeviceType;
                }
                else
                {
                    // Pro is checked before Max, so a name with both ends at GT_Max; a name with
                    // neither keeps the detected selection and leaves StoredDeviceType unchanged.
                    if (this._core.Connection.DeviceIdentification.ModelName.Contains("Pro"))
                    {
                        this.SelectedDeviceType = EModernTimes_DeviceType.GT_Pro;
                        this.StoredDeviceType = this.SelectedDeviceType;
                    }

                    if (this._core.Connection.DeviceIdentification.ModelName.Contains("Max"))
                    {
                        this.SelectedDeviceType = EModernTimes_DeviceType.GT_Max;
                        this.StoredDeviceType = this.SelectedDeviceType;
                    }

                    // Both GT types are offered whatever the model name says.
                    this.DeviceTypes.Add(EModernTimes_DeviceType.GT_Pro);
                    this.DeviceTypes.Add(EModernTimes_DeviceType.GT_Max);
                }
            }

            // On test or untypified models the selection is forced to the first entry: for a GT
            // board on model "GT Test Max", 259 selects GT_Max and this line switches to GT_Pro,
            // which now differs from StoredDeviceType.
            if (this.DeviceTypes.Count > 0 &&
                (this._core.Connection.DeviceIdentification.ModelName == "DrabeBex Untypified" ||
                this._core.Connection.DeviceIdentification.ModelName.ToLower().Contains("test")))
            {
                this.SelectedDeviceType = this.DeviceTypes.First();
            }
        }

        /// <summary>
        /// Maps a device type to its offered racks; a type without a case leaves RackTypes empty.
        /// </summary>
        private void GenerateRackTypesCollection(EModernTimes_DeviceType selectedDeviceType)
        {
            this.RackTypes.Clear();

            switch (selectedDeviceType)
            {
                case EModernTimes_DeviceType.DT_Calibrator:
                    this.RackTypes.Add(EModernTimes_RackType.GT_Hood);
                    this.RackTypes.Add(EModernTimes_RackType.GT_XL_Hood);
                    this.RackTypes.Add(EModernTimes_RackType.GT_Hood_XXL);
                    this.RackTypes.Add(EModernTimes_RackType.GT_XL_Hood_Low);
                    this.RackTypes.Add(EModernTimes_RackType.GT_Hood_Low);
                    this.RackTypes.Add(EModernTimes_RackType.IM_Canopy_XL_Hood);
                    break;
                case EModernTimes_DeviceType.GT_Pro:
                    this.RackTypes.Add(EModernTimes_RackType.GT_PRO_Hood_V3);
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_Hood_V3);
                    this.RackTypes.Add(EModernTimes_RackType.GT_PRO_Hood_XXL);
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_Hood_XXL);
                    this.RackTypes.Add(EModernTimes_RackType.IM_Canopy);
                    this.RackTypes.Add(EModernTimes_RackType.IM_Canopy_XXL);
                    break;
                case EModernTimes_DeviceType.GT_Max:
                    this.RackTypes.Add(EModernTimes_RackType.GT_Max_Hood_V3);
                    this.RackTypes.Add(EModernTimes_RackType.GT_Max_Pro_Hood_V3);
                    this.RackTypes.Add(EModernTimes_RackType.GT_Max_Hood_XXL);
                    this.RackTypes.Add(EModernTimes_RackType.GT_Max_Pro_Hood_XXL);
                    this.RackTypes.Add(EModernTimes_RackType.IM_Canopy_Max);
                    break;
                case EModernTimes_DeviceType.DrabeBex_AIR:
                    this.RackTypes.Add(EModernTimes_RackType.IM_XS_Hood);
                    this.RackTypes.Add(EModernTimes_RackType.IM_XS_Hood_Low);
                    break;
                case EModernTimes_DeviceType.DrabeBex_LMK:
                    this.RackTypes.Add(EModernTimes_RackType.LMK_Hood);
                    this.RackTypes.Add(EModernTimes_RackType.IM_XS_Hood);
                    this.RackTypes.Add(EModernTimes_RackType.LMK_XL_Hood);
                    break;
                case EModernTimes_DeviceType.DrabeBex_PX_60_MLP:
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_PX_60_MLP);
                    break;
                case EModernTimes_DeviceType.DrabeBex_PX_200:
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_PX_200);
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_PX_200_Speed);
                    break;
                case EModernTimes_DeviceType.DrabeBex_Dental:
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_Dental);
                    break;
                case EModernTimes_DeviceType.DrabeBex_PX_Generic:
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_PX_Generic);
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_PX_Generic_Speed);
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_PX_25_DP);
                    this.RackTypes.Add(EModernTimes_RackType.TWIST_PX_40_DP);
                    break;
            }

            // Keeps the current rack when it is offered, otherwise takes the first one; on an
            // empty list First() throws InvalidOperationException.
            this.SelectedRackType = this.RackTypes.Contains(this.SelectedRackType) ? this.selectedRackType : this.RackTypes.First();
        }

        /// <summary>
        /// Execute activity
        /// </summary>
        public override async Task Execute()
        {
            // After a failed initialization the device is unloaded through the core first; the
            // write below is still attempted.
            if (this.State == ModifyDataState.Error)
            {
                await this._core.UnloadDeviceAsync(CancellationToken.None);
            }

            try
            {
                this.State = ModifyDataState.Loading;

                // Both writes run even when the first returns a non-zero error code; any non-zero
                // code marks State as Error, zero counts as success.
                await Task.Run(async () =>
                {
                    var resultSetDeviceType = await this._drabeBexCommunication.SetDeviceType(this.CancellationTokenSource.Token, this.SelectedDeviceType);

                    if (resultSetDeviceType.errorCode != 0)
                    {
                        this.State = ModifyDataState.Error;
                    }

                    var resultSetRackType = await this._drabeBexCommunication.SetRackType(this.CancellationTokenSource.Token, this.SelectedRackType);

                    if (resultSetRackType.errorCode != 0)
                    {
                        this.State = ModifyDataState.Error;
                    }
                });

                // Result is taken from State, so one failed write yields Error.
                this.Result = this.State == ModifyDataState.Error ? ExecutorResult.Error : ExecutorResult.Ok;

                // The record is written after the writes return, even on error; State then becomes
                // Finished, so the error remains visible only in Result.
                this.CreateRecord();
                this.State = ModifyDataState.Finished;
                this.RaiseCompleted();
            }
            catch (Exception ex)
            {
                // An exception, e.g. from a write or from CreateRecord, leaves State at Error
                // without a record or RaiseCompleted.
                this.State = ModifyDataState.Error;
            }
        }

        /// <inheritdoc />
        public override void Reset()
        {
            // Resets only the string property and returns to Editing; the device and rack
            // selections are not restored.
            this.SingleStringProperty.Reset();
            this.State = ModifyDataState.Editing;
        }

        protected override void CreateRecord()
        {
            // The record is keyed by the class's full name and must be started, appended to and
            // finished in this order.
            this._recordService.StartRecord(this.GetType().FullName);

            var resultFormat = new FormattedResult();
            // Depends on _instrumentInfo, which is set only when initialization reached that step.
            resultFormat.AppendTableRow(new TableRow() { Values = new[] { DrabeBexText.SwVersion, this._instrumentInfo.softwareVersion } });
            resultFormat.AppendTitle(new Title() { Key = " " });
            // Device and rack type are stored as their GetDescription text.
            resultFormat.AppendParameter(new Parameter() { Key = "DrabeBex:DeviceType", Value = this.SelectedDeviceType.GetDescription() });
            resultFormat.AppendParameter(new Parameter() { Key = "DrabeBex:RackType", Value = this.SelectedRackType.GetDescription() });
            this._recordService.AppendPart(resultFormat);

            this._recordService.FinishRecord();
        }

        /// <summary>
        /// True as soon as either selection differs from its captured value, e.g. initial GT_Pro
        /// with GT_Pro_Hood_V3 and a current GT_Max selection.
        /// </summary>
        public override bool HasUnsavedData => this._initialDeviceType != this.SelectedDeviceType || this._initialRackType != this.SelectedRackType;
    }
}
