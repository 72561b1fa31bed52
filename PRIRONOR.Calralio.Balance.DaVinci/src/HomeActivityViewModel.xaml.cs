using PRIRONOR.Calralio.Balance.ToleranceProfile;
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.Balance.Calibration;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Balance.DaVinci
{
    /// <summary>
    /// Diese Klasse beinhaltet das ViewModel für die Aktivität <see cref="HomeActivity"/>.
    /// </summary>
    public class HomeActivityViewModel : Balance.Home.HomeActivityViewModel
    {
        private readonly HomeActivity _activity;

        /// <summary>
        /// Ruft die OK-Interaction ab.
        /// </summary>
        public InteractionRequest<IConfirmation> OkRequest { get; }

        /// <summary>
        /// Ruft die Confirmation-Interaction ab.
        /// </summary>
        public InteractionRequest<IConfirmation> ConfirmationRequest { get; }

        #region Properties

        /// <summary>
        /// Ruft die Bridge-Model-Designation ab. Diese kann vom Designation-Tag abweichen
        /// </summary>
        public string BridgeModel => _activity.DaVinciBalanceState.BridgeModelDesignation;

        /// <summary>
        /// Ruft ab, ob die Bridge-Model ok ist 
        /// </summary>
        public ItemStatus BridgeModelStatus => _activity.DaVinciBalanceState.BridgeModelIsOk ? ItemStatus.Ok : ItemStatus.Failed;

        /// <summary>
        /// Ruft die Terminal-Model-Designation ab. Diese kann vom Designation-Tag abweichen
        /// </summary>
        public string TerminalModel => _activity.DaVinciBalanceState.TerminalModelDesignation;

        ///<summary>
        /// Ruft ab, ob die Terminal-Model ok ist 
        /// </summary>
        public ItemStatus TerminalModelStatus => _activity.DaVinciBalanceState.TerminalModelIsOk ? ItemStatus.Ok : ItemStatus.Failed;

        /// <summary>
        /// Ruft die Bridge-Tdnr ab
        /// </summary>
        public string BridgeTdnr => _activity.DaVinciBalanceState.BridgeTdnr?.ToString();

        /// <summary>
        /// Ruft ab, ob die Bridge-Tdnr ok ist
        /// </summary>
        public ItemStatus BridgeTdnrStatus => _activity.DaVinciBalanceState.BridgeTdnrIsValid ? ItemStatus.Ok : ItemStatus.Failed;

        /// <summary>
        /// Ruft die Terminal-Tdnr ab
        /// </summary>
        public string TerminalTdnr => _activity.DaVinciBalanceState.TerminalTdnr?.ToString();

        /// <summary>
        /// Ruft ab, ob die Terminal-Tdnr ok ist
        /// </summary>
        public ItemStatus TerminalTdnrStatus => _activity.DaVinciBalanceState.TerminalTdnr != null && _activity.DaVinciBalanceState.TerminalTdnr.IsValidProductTdnr ? ItemStatus.Ok : ItemStatus.Failed;

        /// <summary>
        /// Ruft ab, ob ein PCBAC Identifier für ein Analogmodul vorhanden ist.
        /// </summary>
        public bool HasAnalogPcbacId => _activity.HasAnalogPcbacId;

        /// <summary>
        /// Ruft die PCBAC-Id ab
        /// </summary>
        public string AnalogPcbacId => _activity.DaVinciBalanceState.AnalogPcbacId;

        /// <summary>
        /// Ruft ab, ob die PCBAC-Id ok ist
        /// </summary>
        public ItemStatus AnalogPcbacIdStatus => HasAnalogPcbacId && String.IsNullOrEmpty(_activity.DaVinciBalanceState.AnalogPcbacId) ? ItemStatus.Failed : ItemStatus.Ok;

        /// <summary>
        /// Ruft die Seriennummer ab 
        /// </summary>
        public string BridgeSerialNumber => _activity.DaVinciBalanceState.BridgeSerialNumber;

        /// <summary>
        /// Ruft ab, ob die Bridge-Seriennummer ok ist
        /// </summary>
        public ItemStatus BridgeSerialNumberStatus => _activity.DaVinciBalanceState != null && _activity.DaVinciBalanceState.BridgeSerialNumberIsOk ? ItemStatus.Ok : ItemStatus.Failed;

        /// <summary>
        /// Ruft die Seriennummer ab 
        /// </summary>
        public string TerminalSerialNumber => _activity.DaVinciBalanceState.TerminalSerialNumber;

        /// <summary>
        /// Ruft ab, ob die Terminal-Seriennummer ok ist
        /// </summary>
        public ItemStatus TerminalSerialNumberStatus => String.IsNullOrEmpty(_activity.DaVinciBalanceState.TerminalSerialNumber) ? ItemStatus.Failed : ItemStatus.Ok;

        /// <summary>
        /// Ruft die Software-Version der Bridge ab
        /// </summary>
        public string BridgeSoftwareVersion => _activity.DaVinciBalanceState.BridgeSoftwareVersion;

        /// <summary>
        /// Ruft die Software-Version des Terminals ab
        /// </summary>
        public string TerminalSoftwareVersion => _activity.DaVinciBalanceState.TerminalSoftwareVersion;

        /// <summary>
        /// Ruft den Instrumentenstatus ab. Dieser ist fehlerhaft, wenn ein Teilstatus fehlerhaft ist,
        /// warnt, wenn alle Teilstatus warnen, und ist sonst ok.
        /// </summary>
        public ItemStatus InstrumentStatus
        {
            get
            {
                // Any single failed item makes the whole instrument Failed.
                if (BalanceModelStatus == ItemStatus.Failed ||
                    BridgeModelStatus == ItemStatus.Failed ||
                    TerminalModelStatus == ItemStatus.Failed ||
                    BridgeTdnrStatus == ItemStatus.Failed ||
                    TerminalTdnrStatus == ItemStatus.Failed ||
                    CellIdStatus == ItemStatus.Failed ||
                    AnalogPcbacIdStatus == ItemStatus.Failed ||
                    BridgeSerialNumberStatus == ItemStatus.Failed ||
                    TerminalSerialNumberStatus == ItemStatus.Failed)
                {
                    return ItemStatus.Failed;
                }

                // Warning only when every item warns; a mix of Warning and Ok counts as Ok.
                if (BalanceModelStatus == ItemStatus.Warning &&
                    BridgeModelStatus == ItemStatus.Warning &&
                    TerminalModelStatus == ItemStatus.Warning &&
                    BridgeTdnrStatus == ItemStatus.Warning &&
                    TerminalTdnrStatus == ItemStatus.Warning &&
                    CellIdStatus == ItemStatus.Warning &&
                    AnalogPcbacIdStatus == ItemStatus.Warning &&
                    BridgeSerialNumberStatus == ItemStatus.Warning &&
                    TerminalSerialNumberStatus == ItemStatus.Warning)
                {
                    return ItemStatus.Warning;
                }

                return ItemStatus.Ok;
            }
        }

        /// <summary>
        /// Ruft den Adjustmentstatus ab. Dieser ist fehlerhaft, wenn ein Adjustment bzw. eine Kompensation fehlerhaft ist,
        /// warnt, wenn alle Adjustments bzw. Kompensationen warnen, und ist sonst ok.
        /// </summary>
        public ItemStatus AdjustmentStatus
        {
            get
            {
                // Same rule as InstrumentStatus. A missing AdjustmentInfo makes every item warn,
                // so the overall status becomes Warning.
                if (PrescalerStatus == ItemStatus.Failed ||
                    ProductionLinearizationStatus == ItemStatus.Failed ||
                    StandardCalibrationStatus == ItemStatus.Failed ||
                    ProductionCalibrationStatus == ItemStatus.Failed ||
                    UserCalibrationStatus == ItemStatus.Failed ||
                    LoadDriftCompensationStatus == ItemStatus.Failed ||
                    PowerUpDriftCompensationStatus == ItemStatus.Failed)
                {
                    return ItemStatus.Failed;
                }

                if (PrescalerStatus == ItemStatus.Warning &&
                    ProductionLinearizationStatus == ItemStatus.Warning &&
                    StandardCalibrationStatus == ItemStatus.Warning &&
                    ProductionCalibrationStatus == ItemStatus.Warning &&
                    UserCalibrationStatus == ItemStatus.Warning &&
                    LoadDriftCompensationStatus == ItemStatus.Warning &&
                    PowerUpDriftCompensationStatus == ItemStatus.Warning)
                {
                    return ItemStatus.Warning;
                }

                return ItemStatus.Ok;
            }
        }

        /// <summary>Ruft den Prescaler ab. </summary>
        public string Prescaler => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToString(_activity.DaVinciBalanceState.AdjustmentInfo.Prescaler) : null;

        /// <summary>Ruft den Prescaler-Status ab. </summary>
        public ItemStatus PrescalerStatus => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToItemStatus(_activity.DaVinciBalanceState.AdjustmentInfo.Prescaler) : ItemStatus.Warning;

        /// <summary>Ruft die "Production Linearization Calibration" ab. </summary>
        public string ProductionLinearization => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToString(_activity.DaVinciBalanceState.AdjustmentInfo.ProductionLinearization) : null;

        /// <summary>Ruft den Status der "Production Linearization Calibration"  ab. </summary>
        public ItemStatus ProductionLinearizationStatus => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToItemStatus(_activity.DaVinciBalanceState.AdjustmentInfo.ProductionLinearization) : ItemStatus.Warning;

        /// <summary>Ruft das "Standard Calibration" ab. </summary>
        public string StandardCalibration => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToString(_activity.DaVinciBalanceState.AdjustmentInfo.StandardCalibration) : null;

        /// <summary>Ruft den Status des "Standard Calibration" ab. </summary>
        public ItemStatus StandardCalibrationStatus => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToItemStatus(_activity.DaVinciBalanceState.AdjustmentInfo.StandardCalibration) : ItemStatus.Warning;

        /// <summary>Ruft die "Production Calibration" ab. </summary>
        public string ProductionCalibration => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToString(_activity.DaVinciBalanceState.AdjustmentInfo.ProductionCalibration) : null;

        /// <summary>Ruft den Status der "Production Calibration Calibration"  ab. </summary>
        public ItemStatus ProductionCalibrationStatus => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToItemStatus(_activity.DaVinciBalanceState.AdjustmentInfo.ProductionCalibration) : ItemStatus.Warning;

        /// <summary>Ruft die "User Calibration" ab. </summary>
        public string UserCalibration => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToString(_activity.DaVinciBalanceState.AdjustmentInfo.UserCalibration) : null;

        /// <summary>Ruft den Status der "User Calibration"  ab. </summary>
        public ItemStatus UserCalibrationStatus => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToItemStatus(_activity.DaVinciBalanceState.AdjustmentInfo.UserCalibration) : ItemStatus.Warning;

        /// <summary>Ruft den "Load Drift Compensation" ab. </summary>
        public string LoadDriftCompensation => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToString(_activity.DaVinciBalanceState.AdjustmentInfo.LoadDriftCompensation) : null;

        /// <summary>Ruft den Status des "Load Drift Compensation" ab. </summary>
        public ItemStatus LoadDriftCompensationStatus => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToItemStatus(_activity.DaVinciBalanceState.AdjustmentInfo.LoadDriftCompensation) : ItemStatus.Warning;

        /// <summary>Ruft den Schalter für den "Power Up Drift Compensation" ab. </summary>
        public string PowerUpDriftCompensation => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToString(_activity.DaVinciBalanceState.AdjustmentInfo.PowerUpDriftCompensation) : null;

        /// <summary>Ruft den Schalter für den Status des "Power Up Drift Compensation" ab.  </summary>
        public ItemStatus PowerUpDriftCompensationStatus => _activity.DaVinciBalanceState.AdjustmentInfo != null ? AdjustmentStateToItemStatus(_activity.DaVinciBalanceState.AdjustmentInfo.PowerUpDriftCompensation) : ItemStatus.Warning;

        /// <summary>Ruft das Servicetoleranzprofil ab. </summary>
        public IServiceToleranceProfile ServiceToleranceProfile => _activity.DaVinciBalanceState.ServiceToleranceProfile;

        /// <summary>Ruft die Liste der Kalibrierungen ab</summary>
        public IEnumerable<ICalibration> Calibrations => _activity.DaVinciBalanceState.Calibrations;

        /// <summary>Ruft die Liste der Toleranzprofile ab. </summary>
        public IEnumerable<IToleranceProfile> ToleranceProfiles => _activity.DaVinciBalanceState.ToleranceProfiles;
        #endregion

        /// <summary>
        /// Initialisiert ein neues Objekt vom Typ <see cref="HomeActivityViewModel"/>.
        /// </summary>
        /// <param name="activity">Die Aktivität</param>
        /// <param name="core">Das Kernobjekt</param>
        public HomeActivityViewModel(HomeActivity activity, ICore core) : base(activity, core)
        {
            _activity = activity;
            OkRequest = new InteractionRequest<IConfirmation>();
            ConfirmationRequest = new InteractionRequest<IConfirmation>();
            // The handler stays subscribed for the whole life of the activity; it is never
            // removed.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// Wird aufgerufen, wenn sich eine Eigenschaft der Aktivität ändert
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the IsActivated change triggers anything. Because HomeActivity raises it only
            // once, each dialog is offered at most once.
            if (e.PropertyName == nameof(_activity.IsActivated))
            {
                // When the view has been activated and the earom data is not correct, ask the user to confirm a format operation
                if (_activity.IsActivated && _activity.DaVinciBalanceState.ActualPageErrorState != PageErrorState.Ok)
                {
                    try
                    {
                        ConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.YesNo)
                        {
                            Title = DaVinciText.EaromFormattingIsRequired,
                            Content = _activity.DaVinciBalanceState.PageErrorText,
                        }, async r =>
                        {
                            if (r.Confirmed) { await _activity.FormatEarom(); }
                        });
                    }
                    catch (Exception)
                    {
                    }
                }

                // When the view has been activated and an MCP module was detected, show a message about the reduced functionality.
                if (_activity.IsActivated && _activity.DaVinciBalanceState.HasMultiChannelComponent)
                {
                    // The notice is raised without a callback, so nothing depends on how it is
                    // closed.
                    OkRequest.Raise(new OkDialog()
                    {
                        Title = DaVinciText.ReducedFunctionality,
                        Content = DaVinciText.AMcpModuleWasDetected,
                    });
                }
            }
        }
    }
}
