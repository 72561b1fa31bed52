/*
 * Shows a change history as a sortable table with an export, and drives the activity's steps
 * through one Proceed button. The constructor subscribes to the activity's PropertyChanged. Every
 * change then re-queries ProceedCommand and re-raises ProceedLabel, Instruction and HasContent,
 * all of which are computed from the activity's State each time they are read. Proceed looks at
 * State and calls Start, CancelLoading or Finish on the activity. The export members override the
 * base class's header, row and availability hooks.
 */
using System;
using System.Collections.Generic;
using PRIRONOR.Calralio.History;
using PRIRONOR.Calralio.Balance.Properties;
using Prism.Commands;
using System.Globalization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using Text = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.Balance.History
{
    /// <summary>
    /// Change-history screen: column headers, CSV-style export of name/from/to/time and one Proceed
    /// button whose meaning depends on State.
    /// </summary>
    public class ChangeHistoryActivityViewModel : HistoryActivityViewModel
    {
        /// <summary>
        /// Kept as the concrete type so that State, Start, CancelLoading and Finish are reachable.
        /// </summary>
        private readonly ChangeHistoryActivity _activity;

        public ChangeHistoryActivityViewModel(ChangeHistoryActivity activity) : base(activity)
        {
            _activity = activity;

            // The second argument is the item property's name, taken with nameof so it stays in
            // step with IChangeHistoryItem. The third is the caption, the same text that
            // ExportHeader uses for that column.
            NameHeaderItem = new HeaderItemViewModel(this, nameof(IChangeHistoryItem.Name), Text.Name);
            OldValueHeaderItem = new HeaderItemViewModel(this, nameof(IChangeHistoryItem.OldValue), Text.From);
            NewValueHeaderItem = new HeaderItemViewModel(this, nameof(IChangeHistoryItem.NewValue), Text.To);
            TimestampHeaderItem = new HeaderItemViewModel(this, nameof(IChangeHistoryItem.Timestamp), Text.DateTime);

            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            // From here on, any property change on the activity, not only State, runs the handler
            // below.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// PropertyName is not checked, so every change refreshes the command and all three
        /// State-derived properties, even when State itself did not change.
        /// </summary>
        void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Makes the bound button call CanProceed again, which disables it when the activity
            // enters SwitchingMode or AwaitingModeSwitch.
            ProceedCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(nameof(ProceedLabel));
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(HasContent));
        }

        public DelegateCommand ProceedCommand { get; }

        public override bool CanSelectAll
        {
            get { return true; }
        }

        /// <summary>
        /// Column order here must match the field order of each row built in ExportItem. A new
        /// array is returned on every read.
        /// </summary>
        protected override string[] ExportHeader
        {
            get
            {
                return new string[]
                {
                    Text.Name,
                    Text.From,
                    Text.To,
                    Text.DateTime
                };
            }
        }

        /// <summary>
        /// Each change item becomes exactly one export row, with its columns in ExportHeader order.
        /// The timestamp uses the current culture, so the export text depends on the user's locale.
        /// </summary>
        protected override IEnumerable<string[]> ExportItem(IHistoryItem item)
        {
            // The as-cast gives null for a null item or for an item of any other type, and both
            // are rejected with ArgumentException.
            var changeHistoryItem = item as IChangeHistoryItem;
            if (changeHistoryItem == null)
                throw new ArgumentException(nameof(item));

            return new[]
            {
                new[]
                {
                    changeHistoryItem.Name,
                    changeHistoryItem.OldValue,
                    changeHistoryItem.NewValue,
                    changeHistoryItem.Timestamp.ToString(CultureInfo.CurrentCulture)
                }
            };
        }

        public HeaderItemViewModel NameHeaderItem { get; }

        public HeaderItemViewModel OldValueHeaderItem { get; }

        public HeaderItemViewModel NewValueHeaderItem { get; }

        public HeaderItemViewModel TimestampHeaderItem { get; }

        public Instruction Instruction
        {
            get
            {
                // Every ChangeHistoryState needs a case here; any other value throws when the
                // binding reads Instruction.
                switch (_activity.State)
                {
                    case ChangeHistoryState.AwaitingStart:
                        return new Instruction(Text.LoadHistoryStartInstruction);
                    case ChangeHistoryState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction);
                    case ChangeHistoryState.AwaitingModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case ChangeHistoryState.Loading:
                        return new Instruction(Text.ReadingDataFromInstrument);
                    case ChangeHistoryState.Ready:
                        return new Instruction(Text.ClickFinishToCloseTheActivity);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Because this is async void, an exception cannot reach the command's caller. The catch
        /// below logs it instead, so a failed Start or Finish leaves the button usable.
        /// </summary>
        private async void Proceed()
        {
            try
            {
                // Proceed starts the sequence, stops a running read or closes the activity. During
                // the mode switch it does nothing.
                switch (_activity.State)
                {
                    case ChangeHistoryState.AwaitingStart:
                        // Start is awaited, and the states it passes through reach the view
                        // through _activity_PropertyChanged.
                        await _activity.Start();
                        break;
                    case ChangeHistoryState.SwitchingMode:
                    case ChangeHistoryState.AwaitingModeSwitch:
                        break;
                    case ChangeHistoryState.Loading:
                        _activity.CancelLoading();
                        break;
                    case ChangeHistoryState.Ready:
                        _activity.Finish();
                        break;
                    default:
                        // For a State value with no case, this throw is caught by the handler
                        // below and only logged.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private bool CanProceed()
        {
            // Disabled during the mode switch, which cannot be interrupted from here.
            return _activity.State == ChangeHistoryState.AwaitingStart || _activity.State == ChangeHistoryState.Ready
                || _activity.State == ChangeHistoryState.Loading;
        }

        /// <summary>
        /// Both export kinds need Ready. Entries shown during Loading, while HasContent is already
        /// true, therefore cannot be exported until the read completes.
        /// </summary>
        protected override bool CanExport()
        {
            return _activity.State == ChangeHistoryState.Ready;
        }

        protected override bool CanExportSelected()
        {
            return _activity.State == ChangeHistoryState.Ready;
        }

        /// <summary>
        /// The label follows Proceed's action for each state. For example, in Loading the button
        /// reads StopReading and Proceed calls CancelLoading. Start and Finish come from the shared
        /// Calralio text resources, and StopReading comes from the Balance resources.
        /// </summary>
        public string ProceedLabel
        {
            get
            {
                switch (_activity.State)
                {
                    case ChangeHistoryState.AwaitingStart:
                        return PRIRONOR.Calralio.Properties.Text.Start;
                    case ChangeHistoryState.Loading:
                        return Text.StopReading;
                    case ChangeHistoryState.Ready:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                }
                // Mode-switch states have no own label and show "Start", while the command is
                // disabled.
                return PRIRONOR.Calralio.Properties.Text.Start;
            }
        }

        public bool HasContent
        {
            // Content is visible while loading, so partially read entries can be shown.
            get { return _activity.State == ChangeHistoryState.Ready || _activity.State == ChangeHistoryState.Loading; }
        }
    }
}
