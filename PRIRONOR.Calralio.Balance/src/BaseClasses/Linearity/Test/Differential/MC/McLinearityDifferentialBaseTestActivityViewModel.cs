/*
 * Presents a differential linearity test activity to the UI. It provides state-dependent
 * instruction text, the stabilization time as an editable string, routing of the proceed command,
 * and a pan image chosen from the current measurement index. Changes to the activity's State or
 * ErrorState arrive in _activity_PropertyChanged, which refreshes command availability, recomputes
 * the pan image in load and preload states, and notifies the bound properties. Other property
 * names go to the base handler. Proceed starts the activity or requests a weight capture depending
 * on the state, and leaves the rest to the base. The Instruction text and the pan image cast the
 * activity and its result to the concrete differential types.
 */
using System;
using System.ComponentModel;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC
{
    /// <summary>
    /// Base class for the View Model of mass comparator linearity differential tests.
    /// </summary>
    public abstract class McLinearityDifferentialBaseTestActivityViewModel : LinearityBaseTestActivityViewModel
    {
        #region Fields

        /// <summary>
        /// Null until the first qualifying state change, and only updated in the load and preload
        /// states, so in other states it keeps the last image.
        /// </summary>
        private PanImage _instructionPanImage;

        #endregion

        #region Properties

        public override string Name
        {
            get { return Activity.Name; }
        }

        /// <summary>
        /// Number of seconds to wait for a condition of being stable, before a test/sample condition
        /// is decided to be passed anyway.
        /// </summary>
        public string StabilizationTime
        {
            // Backed by the int setting on Activity.Settings, which the constructor registers with
            // string converters in both directions.
            get { return GetProperty<string>("StabilizationTime"); }
            set
            {
                SetProperty("StabilizationTime", value);
                RaisePropertyChanged("StabilizationTime");
            }
        }

        public override Instruction Instruction
        {
            get
            {
                // An error instruction always takes precedence over any state-specific text.
                var errorState = InstructionErrorState;
                if (errorState != null)
                {
                    return errorState;
                }

                switch (Activity.State)
                {
                    case LinearityTestState.AwaitingPreloadMove:
                    case LinearityTestState.AwaitingPreload:
                        // The preload step weight is rendered in the display unit followed by the
                        // locale-invariant unit abbreviation, and then inserted into the
                        // PlacePreload format.
                        string preloadWeigh =
                            ((McLinearityDifferentialBaseTestActivity) Activity).PreloadStepWeight.ToString(
                                DisplayUnit, true) + " " +
                            Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit);
                        return new Instruction(string.Format(Text.PlacePreload, preloadWeigh));

                    case LinearityTestState.AwaitingTestWeightUnload:
                        return new Instruction(Text.RemoveTestLoadAndPressNext);

                    case LinearityTestState.AwaitingPreloadWeightTakeoverRequest:
                        string preloadWeig =
                            ((McLinearityDifferentialBaseTestActivity) Activity).PreloadStepWeight.ToString(
                                DisplayUnit, true) + " " +
                            Weighing.UnitMethods.LocaleInvariantAbbreviation(DisplayUnit);
                        // This is the same preload text as above, with a second line telling the
                        // user to press next so the weight is taken.
                        return new Instruction(string.Format(Text.PlacePreload, preloadWeig),
                            Text.ClickNextToTakeWeightInstruction);

                    case LinearityTestState.AwaitingTestWeightUnloadTakeoverRequest:
                        return new Instruction(Text.RemoveTestLoadAndPressNext);

                    case LinearityTestState.AwaitingEmptyTakeoverRequestTimed:
                    case LinearityTestState.AwaitingTestWeightLoadTakeoverRequestTimed:
                    case LinearityTestState.AwaitingPreloadWeightTakeoverRequestTimed:
                    case LinearityTestState.AwaitingTestWeightUnloadTakeoverRequestTimed:
                        // The countdown is appended in parentheses only while it is positive. For
                        // example, a counter of 5 gives the stability text followed by "(5)", and
                        // a counter of 0 adds nothing.
                        return new Instruction(Text.WaitingForStabilityInstruction +
                                               (((McLinearityDifferentialBaseTestActivity) Activity).StabilizationTimeCounter > 0
                                                   ? "(" +
                                                     ((McLinearityDifferentialBaseTestActivity) Activity)
                                                     .StabilizationTimeCounter + ")"
                                                   : string.Empty));
                }

                // States not listed, including states with no error, use the base instruction.
                return base.Instruction;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="McLinearityDifferentialBaseTestActivityViewModel"/> class.
        /// </summary>
        public McLinearityDifferentialBaseTestActivityViewModel(McLinearityDifferentialBaseTestActivity activity, IEventNotifier eventNotifier, IMediaManager mediaManager) : base(activity, eventNotifier, mediaManager)
        {
            // The UI edits a string, which GetIntFromString converts to the int setting; the int
            // is converted back with ToString for display.
            RegisterProperty<int, string>(Activity.Settings, "StabilizationTime",
                i => Activity.Settings.GetIntFromString(i),
                i => i.ToString());

            // Changing the stabilization time makes ProceedCommand re-evaluate whether it can
            // execute.
            ProceedCommand.ObservesProperty<string>(() => StabilizationTime);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Because this method is async void, nothing above it can await or catch its errors, so
        /// every exception is handled and logged inside.
        /// </summary>
        protected override async void Proceed()
        {
            try
            {
                switch (Activity.State)
                {
                    case LinearityTestState.AwaitingStart:
                        try
                        {
                            await Activity.StartAsync();
                        }
                        catch (OperationCanceledException ex)
                        {
                            EventNotifier.Publish(new ConnectionRequiredEvent());
                            Logger.Error(ex);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                        break;

                    case LinearityTestState.Zeroing:
                    case LinearityTestState.AwaitingTestWeightTakeoverRequest:
                    case LinearityTestState.AwaitingPreloadWeightTakeoverRequest:
                    case LinearityTestState.AwaitingTestWeightUnloadTakeoverRequest:
                    case LinearityTestState.AwaitingEmptyTakeoverRequest:
                        // In zeroing and in every take-over-request state, proceeding asks the
                        // activity to take the weight instead of using the base behaviour.
                        Activity.TakeWeight();
                        break;

                    default:
                        base.Proceed();
                        break;
                }
            }
            catch (ConnectorException ex)
            {
                // Connector failures from TakeWeight or base.Proceed also ask for a connection, in
                // the same way as a canceled start.
                EventNotifier.Publish(new ConnectionRequiredEvent());
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public override bool SopTestProceduresLinkVisible
        {
            // The link is shown only when the media manager has the document under the same key
            // that OpenSop opens.
            get { return MediaManager.IsDocumentAvailable("MassComparatorSopManufacturerToleranceNumber"); }
        }

        protected override void OpenSop()
        {
            MediaManager.OpenDocument("MassComparatorSopManufacturerToleranceNumber");
        }

        protected override void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "State":
                case "ErrorState":
                    ProceedCommand.RaiseCanExecuteChanged();
                    UndoCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RepeatCommand.RaiseCanExecuteChanged();
                    // The pan image is recomputed only in states where the user places or removes
                    // load, or confirms settings or an empty pan.
                    if (Activity.State == LinearityTestState.AwaitingTestWeightLoad ||
                        Activity.State == LinearityTestState.AwaitingTestWeightTakeoverRequest ||
                        Activity.State == LinearityTestState.AwaitingTestWeightUnload ||
                        Activity.State == LinearityTestState.AwaitingPreloadMove ||
                        Activity.State == LinearityTestState.AwaitingPreload ||
                        Activity.State == LinearityTestState.TareAfterPreload ||
                        Activity.State == LinearityTestState.AwaitingPreloadWeightTakeoverRequest ||
                        Activity.State == LinearityTestState.AwaitingSettingsConfirmation ||
                        Activity.State == LinearityTestState.AwaitingPanEmptyConfirmation)
                    {
                        // The field is set before the notification, so listeners that read
                        // InstructionPanImage get the new image.
                        _instructionPanImage = DetermineInstructionPanImage();
                        RaisePropertyChanged("InstructionPanImage");
                    }
                    RaisePropertyChanged("Instruction");
                    RaisePropertyChanged("State");
                    RaisePropertyChanged("ProceedLabel");
                    RaisePropertyChanged("SettingsVisible");
                    RaisePropertyChanged("MeasurementVisible");

                    break;

                default:
                    base._activity_PropertyChanged(sender, e);
                    break;
            }
        }

        public PanImage InstructionPanImage
        {
            get { return _instructionPanImage; }
        }
        /// <summary>
        /// Implements the PanImage assignments.
        /// </summary>
        /// <returns></returns>
        protected virtual PanImage DetermineInstructionPanImage()
        {
            // Index 0, index 2 and anything above 20 give EmptyPan. Index 1 shows the green centre
            // with side 0. From index 3 on, each group of three shares one side (index / 3), and
            // the middle entry (index % 3 == 1) is green. For example, index 10 gives 10 / 3 = 3
            // and 10 % 3 = 1, which maps to CenterGreen_Side3.
            switch (((McLinearityDifferentialTestResult) Activity.LinTestResult).CurrentMeasurementIndex)
            {
                case 1: return PanImage.CenterGreen_Side0;
                case 2: return PanImage.EmptyPan;
                case 3: return PanImage.CenterNone_Side1;
                case 4: return PanImage.CenterGreen_Side1;
                case 5: return PanImage.CenterNone_Side1;
                case 6: return PanImage.CenterNone_Side2;
                case 7: return PanImage.CenterGreen_Side2;
                case 8: return PanImage.CenterNone_Side2;
                case 9: return PanImage.CenterNone_Side3;
                case 10: return PanImage.CenterGreen_Side3;
                case 11: return PanImage.CenterNone_Side3;
                case 12: return PanImage.CenterNone_Side4;
                case 13: return PanImage.CenterGreen_Side4;
                case 14: return PanImage.CenterNone_Side4;
                case 15: return PanImage.CenterNone_Side5;
                case 16: return PanImage.CenterGreen_Side5;
                case 17: return PanImage.CenterNone_Side5;
                case 18: return PanImage.CenterNone_Side6;
                case 19: return PanImage.CenterGreen_Side6;
                case 20: return PanImage.CenterNone_Side6;
                default:
                    return PanImage.EmptyPan;
            }
        }

        #endregion
    }
}
