/*
 * Drives the main window from the core manager, the executor and the event notifier. The
 * constructor wires the commands, the dialog interaction requests, the notifier subscriptions and
 * two change handlers. From then on, each core state change runs CoreCoreStateChangedInternal,
 * which sets a connection status key, rebuilds or clears the menu groups and raises dialogs, while
 * executor property changes update the current activity view model, the path text and command
 * availability. User actions (menu selection, search, back, cancel, disconnect, closing the
 * window) pass through unsaved-data confirmations before awaiting executor or core operations, and
 * CurrentTask refuses a new tracked operation while the previous one is still running.
 * UpdateGroups rebuilds the menu from device info and may keep an earlier item view model in place
 * of a new one, so execution markers survive a rebuild.
 */
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Shell.Properties;
namespace PRIRONOR.Calralio.Shell
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using DeviceInfo;
    using Prism.Commands;
    using Prism.Interactivity.InteractionRequest;
    using Activity;
    using Core;
    using DSM;
    using Localization;
    using System.Diagnostics;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Data;
    using Microsoft.Win32;
    using Core.DeviceInfo;

    /// <summary>
    /// The viewmodel for the main window shell.
    /// </summary>
    internal class ShellViewModel : ObservableObject
    {
        /// <summary>
        /// Shared by all instances; the async void handlers below log the exceptions they catch
        /// here, because an exception escaping an async void method has no caller to reach.
        /// </summary>
        private static readonly ILogger Logger = new Logger();

        /// <summary>
        /// Starts as an empty string rather than null so the setter's comparison and the
        /// IsNullOrEmpty check in UpdateSearchResults both treat "no search" the same way.
        /// </summary>
        private string _searchText = "";
        /// <summary>
        /// Backing store for the SearchResults view. UpdateSearchResults adds and removes entries
        /// one at a time instead of rebuilding the list, so entries that still match keep their
        /// place in the bound view.
        /// </summary>
        private readonly ObservableCollection<IMenuItemViewModel> _searchResults = new ObservableCollection<IMenuItemViewModel>();
        private IEnumerable<IMenuGroupViewModel> _groups;
        /// <summary>
        /// The shell starts Locked and first becomes Idle when the core reaches Ready; Disconnect
        /// sets Locked for its duration and Idle again in its finally block.
        /// </summary>
        private ShellViewState _state = ShellViewState.Locked;
        /// <summary>
        /// Non-null only inside the SelectedSearchResult setter; the setter resets it to null after
        /// starting the item.
        /// </summary>
        private IMenuItemViewModel _selectedSearchResult;
        private readonly ICoreManager _core;
        private readonly IDsmService _dsmService;
        private readonly IExecutor _executor;
        private readonly ViewModelLocator _viewModelLocator;
        private readonly IDriverManager _driverManager;
        private IViewModel _currentActivityViewModel;
        /// <summary>
        /// Written only through CurrentTask, whose setter throws while the previous task is still
        /// running.
        /// </summary>
        private Task _currentTask;
        /// <summary>
        /// Holds a localization key such as "Base:CoreStateReady", not display text; the
        /// ConnectionStatus getter translates it on every read.
        /// </summary>
        private string _connectionStatusKey;
        private string _deviceStateInfo;

        /// <summary>
        /// Creates a new instance of the <see cref="ShellViewModel"/> class.
        /// </summary>
        /// <param name="title">The application title.</param>
        /// <param name="core">The core to use.</param>
        /// <param name="executor">The executor to use.</param>
        /// <param name="viewModelLocator">The view-model locator.</param>
        /// <param name="eventNotifier">Handles global events.</param>
        /// <param name="dsmService">The DSM service instance.</param>
        /// <param name="driverManager">The driver manager.</param>
        public ShellViewModel(
            string title,
            ICoreManager core,
            IDsmService dsmService,
            IExecutor executor,
            ViewModelLocator viewModelLocator,
            IEventNotifier eventNotifier,
            IDriverManager driverManager)
        {
            this.ApplicationTitle = title;
            this._core = core;
            this._dsmService = dsmService;
            this._executor = executor;
            this._viewModelLocator = viewModelLocator;
            this._driverManager = driverManager;

            // The view sorts by the DisplayName property path, so results show alphabetically
            // whatever order UpdateSearchResults adds them in. The path is a string, so renaming
            // the property on the item view models would stop the sorting without a compile error.
            this.SearchResults = new ListCollectionView(this._searchResults);
            this.SearchResults.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));

            // Each handler runs whenever the notifier publishes that event type. Every handler
            // shown casts the IEvent itself, and PromptForReconnect writes the user's choice back
            // onto the event object.
            eventNotifier.Subscribe<ConnectionRequiredEvent>(this.PromptForReconnect);
            eventNotifier.Subscribe<ErrorEvent>(this.NotifyError);
            eventNotifier.Subscribe<MissingDriverEvent>(this.PromptForDriverInstallation);
            eventNotifier.Subscribe<DeviceStateInfoEvent>(this.UpdateDeviceStateInfo);
            eventNotifier.Subscribe<CancelActivityEvent>(this.DoCancelFromEvent);

            this.NotificationRequest = new InteractionRequest<INotification>();
            this.ConnectionRequest = new InteractionRequest<ConnectionRequestViewModel>();
            this.IdentificationRequest = new InteractionRequest<IdentificationRequestViewModel>();
            this.CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            this.UserInteractionRequest = new InteractionRequest<IConfirmation>();
            this.SettingsRequest = new InteractionRequest<SettingsViewModel>();

            // The can-execute check reads CanCloseDevice, which depends on the core state, so
            // CoreCoreStateChangedInternal calls RaiseCanExecuteChanged on this command for each
            // state change.
            this.DisconnectCommand = new DelegateCommand(this.Disconnect, () => this.CanCloseDevice);

            // This command has no can-execute check; StartItem itself returns without doing
            // anything while the executor is not Idle.
            this.StartItemCommand = new DelegateCommand<IMenuItemViewModel>(this.StartItem);

            // Back and Cancel availability follow the executor's CanBack and CanCancel;
            // ExecutorPropertyChanged re-queries these commands when the executor reports either
            // property changed.
            this.BackCommand = new DelegateCommand(this.Back, this.CanBack);

            this.CancelCommand = new DelegateCommand(this.Cancel, this.CanCancel);

            this.UserSettingsCommand = new DelegateCommand(this.OpenUserSettings);

            // Both handlers use the commands and interaction requests created above, so they are
            // attached only after those exist.
            this._executor.PropertyChanged += this.ExecutorPropertyChanged;

            this._core.CoreStateChanged += this.CoreCoreStateChanged;
        }

        /// <summary>
        /// The as-cast yields null for any other event type, which clears DeviceStateInfo and makes
        /// HasDeviceStateInfo false.
        /// </summary>
        private void UpdateDeviceStateInfo(IEvent e)
        {
            var evt = e as DeviceStateInfoEvent;
            this.DeviceStateInfo = evt?.DeviceState;
        }

        /// <summary>
        /// The event's content is ignored. Cancellation is requested in ShutDown mode without any
        /// unsaved-data confirmation, and the returned task is not awaited, so the handler returns
        /// at once.
        /// </summary>
        private void DoCancelFromEvent(IEvent e)
        {
            this._executor.CancelAsync(CancelationMode.ShutDown);
        }

        /// <summary>
        /// Gets the title of the application.
        /// </summary>
        public String ApplicationTitle { get; }

        /// <summary>
        /// Shows an error message or similar.
        /// </summary>
        public InteractionRequest<INotification> NotificationRequest { get; }

        /// <summary>
        /// Prompts for device connection.
        /// </summary>
        public InteractionRequest<ConnectionRequestViewModel> ConnectionRequest { get; }

        /// <summary>
        /// Shows the device identification dialog.
        /// </summary>
        public InteractionRequest<IdentificationRequestViewModel> IdentificationRequest { get; }

        /// <summary>
        /// Shows an questions dialog.
        /// </summary>
        public InteractionRequest<IConfirmation> UserInteractionRequest { get; }

        /// <summary>
        /// Prompts for cancel confirmation.
        /// </summary>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        /// <summary>
        /// Prompts the user settings dialog.
        /// </summary>
        public InteractionRequest<SettingsViewModel> SettingsRequest { get; }

        /// <summary>
        /// Gets the disconnect command.
        /// </summary>
        public DelegateCommand DisconnectCommand { get; }

        /// <summary>
        /// Gets the start menu item command.
        /// </summary>
        public ICommand StartItemCommand { get; }

        /// <summary>
        /// Gets the back command.
        /// </summary>
        public DelegateCommand BackCommand { get; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Gets the save and show user settings command.
        /// </summary>
        public DelegateCommand UserSettingsCommand { get; }

        /// <summary>
        /// Gets the text of the current search.
        /// </summary>
        public string SearchText
        {
            get { return this._searchText; }

            set
            {
                // Only a real change re-runs the search, so assigning the same text again neither
                // notifies nor filters.
                if (value != this._searchText)
                {
                    this._searchText = value;
                    this.RaisePropertyChanged("SearchText");
                    this.UpdateSearchResults();
                }
            }
        }

        /// <summary>
        /// Gets the search results (group).
        /// </summary>
        public ICollectionView SearchResults { get; }

        /// <summary>
        /// Filters incrementally: a matching item is added if not yet present and a non-matching
        /// one is removed if present. Matching is a case-insensitive substring test done by
        /// lowering both sides; for example the text "OFF" matches an item shown as "Zero Offset"
        /// because "zero offset" contains "off".
        /// </summary>
        private void UpdateSearchResults()
        {
            // An empty search or a menu with no groups (for example while a device is loading)
            // empties the results entirely.
            if (String.IsNullOrEmpty(this.SearchText) || this.Groups == null)
            {
                this._searchResults.Clear();
                this.RaisePropertyChanged("HasSearchResults");
                return;
            }

            if (this.Groups != null)
            {
                // Flattens every group's items into one sequence; the Contains check below keeps
                // an item from being listed twice.
                var items = from @group in this.Groups
                    from item in @group.Items
                    select item;

                foreach (var item in items)
                {
                    var displayName = item.DisplayName;

                    if (displayName.ToLower().Contains(this.SearchText.ToLower()))
                    {
                        if (!this._searchResults.Contains(item))
                        {
                            this._searchResults.Add(item);
                        }
                    }
                    else
                    {
                        if (this._searchResults.Contains(item))
                        {
                            this._searchResults.Remove(item);
                        }
                    }
                }
            }

            // HasSearchResults is computed from the collection, so it has to be notified
            // explicitly after each update.
            this.RaisePropertyChanged("HasSearchResults");
        }

        /// <summary>
        /// Gets a value indicating whether any search results exist.
        /// </summary>
        public bool HasSearchResults
        {
            get
            {
                return this._searchResults.Any();
            }
        }

        /// <summary>
        /// Gets or sets the selected search result.
        /// </summary>
        public IMenuItemViewModel SelectedSearchResult
        {
            get
            {
                return this._selectedSearchResult;
            }
            // Selecting a result expands every group that holds it, starts it through StartItem,
            // and then clears the backing field without notifying. Because the field is null
            // afterwards, picking the same item again is seen as a change by the ReferenceEquals
            // check.
            set
            {
                if (ReferenceEquals(this._selectedSearchResult, value) == false)
                {
                    this._selectedSearchResult = value;
                    this.RaisePropertyChanged("SelectedSearchResult");
                    if (this._selectedSearchResult != null)
                    {
                        foreach (var group in this._groups)
                        {
                            foreach (var item in group.Items)
                            {
                                if (ReferenceEquals(item, this._selectedSearchResult))
                                {
                                    group.IsExpanded = true;
                                }
                            }
                        }

                        this.StartItem(this._selectedSearchResult);

                        this._selectedSearchResult = null;
                    }
                }
                // Runs on every assignment, including null or an unchanged value, so any selection
                // clears the search text and with it the result list.
                this.SearchText = "";
            }
        }

        /// <summary>
        /// Gets the groups of activities.
        /// </summary>
        public IEnumerable<IMenuGroupViewModel> Groups
        {
            get
            {
                return this._groups;
            }

            // Groups is always replaced as a whole list, never changed in place, so a single
            // notification refreshes the bound menu.
            private set
            {
                this._groups = value;
                this.RaisePropertyChanged("Groups");
            }
        }

        /// <summary>
        /// Gets whether the view model is in idle state.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                // Derived from the shell state; the ShellViewState setter raises IsIdle alongside
                // its own notification.
                return this._state == ShellViewState.Idle;
            }
        }

        /// <summary>
        /// Gets or sets the shell state.
        /// </summary>
        public ShellViewState ShellViewState
        {
            get
            {
                return this._state;
            }

            set
            {
                if (value != this._state)
                {
                    this._state = value;
                    this.RaisePropertyChanged("ShellViewState");
                    this.RaisePropertyChanged("IsIdle");
                }
            }
        }

        /// <summary>
        /// Gets the current logged in DSM user.
        /// </summary>
        public IDsmUser User { get; private set; }

        /// <summary>
        /// Gets the current LARS III context (null if no device is connected).
        /// </summary>
        public IContext Context
        {
            get
            {
                return this._core.Context;
            }
        }

        /// <summary>
        /// Gets a value indicating whether any LARS device is available.
        /// </summary>
        /// <remarks>
        /// This property will become <see langword="true"/> when a LARS device is connected and the
        /// device information has been loaded but if there is no device available, it will
        /// return <see langword="false"/>.
        /// </remarks>
        public bool IsDeviceAvailable
        {
            get
            {
                // Also true during Connecting and Disconnecting, unlike CanCloseDevice;
                // CoreCoreStateChangedInternal notifies it on every core state change.
                return this._core.CoreState == CoreState.Connected ||
                    this._core.CoreState == CoreState.Disconnected ||
                    this._core.CoreState == CoreState.Connecting ||
                    this._core.CoreState == CoreState.Disconnecting;
            }
        }

        /// <summary>
        /// Gets a text describing the current executor state.
        /// </summary>
        public string StatusText
        {
            get
            {
                // Any executor state not listed here throws ArgumentOutOfRangeException on read,
                // and ExecutorPropertyChanged makes the binding read this on every State change,
                // so a new ExecutorState member needs its own case.
                switch (this._executor.State)
                {
                    case ExecutorState.Switching:
                        return LarsText.ExecutorStateSwitching;

                    case ExecutorState.Idle:
                        return LarsText.ExecutorStateIdle;

                    case ExecutorState.Canceling:
                        return LarsText.ExecutorStateCanceling;

                    case ExecutorState.ShuttingDown:
                        return LarsText.ExecutorStateShuttingDown;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current activity view model.
        /// </summary>
        public IViewModel CurrentActivityViewModel
        {
            get
            {
                return this._currentActivityViewModel;
            }

            set
            {
                // The field is typed as an interface, so this compares references; resolving an
                // equal but distinct view model still notifies.
                if (value != this._currentActivityViewModel)
                {
                    this._currentActivityViewModel = value;
                    this.RaisePropertyChanged("CurrentActivityViewModel");
                }
            }
        }

        /// <summary>
        /// Gets the current path to the current activity.
        /// </summary>
        public string CurrentPath
        {
            get
            {
                // When an activity executable is running and the executor reports a non-empty
                // path, the name of the first group holding an executing item is put in front. For
                // example, group "Calibration" and path "Step 2" give "Calibration / Step 2";
                // otherwise the executor's path is returned as it is, possibly null or empty.
                if (this._executor.CurrentExecutable is Activity.ActivityExecutable && !string.IsNullOrEmpty(this._executor.CurrentPath))
                {
                    var group = _groups?.FirstOrDefault(g =>
                        g.Items.Any(i => i.IsExecuting));
                    if (group != null)
                    {
                        return $"{group.DisplayName} / {this._executor.CurrentPath}";
                    }
                }

                return this._executor.CurrentPath;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the executor has a current activity.
        /// </summary>
        public bool HasNoActivity
        {
            get
            {
                // HasNoActivity and HasActivity are exact opposites and ExecutorPropertyChanged
                // raises both together when CurrentActivity changes.
                return this._executor.CurrentActivity == null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the executor has a current activity.
        /// </summary>
        public bool HasActivity
        {
            get
            {
                return this._executor.CurrentActivity != null;
            }
        }

        /// <summary>
        /// Gets or sets the current task that is running.
        /// </summary>
        private Task CurrentTask
        {
            get
            {
                return this._currentTask;
            }

            set
            {
                // Callers assign a task here and then await it, so a second Back, Cancel or
                // Disconnect started while one is still running throws InvalidOperationException,
                // which those async void methods catch and log. Once the previous task has
                // completed, any new value, including null, is accepted.
                if (this._currentTask != null && !this._currentTask.IsCompleted)
                {
                    throw new InvalidOperationException(LarsText.ThePreviousTaskHasNotCompletedYet);
                }

                this._currentTask = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device can be closed.
        /// </summary>
        public bool CanCloseDevice
        {
            get
            {
                // Narrower than IsDeviceAvailable: disconnecting is offered only in the two
                // settled states, not while connecting or disconnecting.
                return this._core.CoreState == CoreState.Connected
                       || this._core.CoreState == CoreState.Disconnected;
            }
        }

        /// <summary>
        /// Gets the current device connection status.
        /// </summary>
        public string ConnectionStatus
        {
            get
            {
                return LocalizationManager.Translate(this._connectionStatusKey);
            }

            private set
            {
                // Compares keys, so entering a state whose key is already set raises no
                // notification.
                if (value != this._connectionStatusKey)
                {
                    this._connectionStatusKey = value;
                    this.RaisePropertyChanged("ConnectionStatus");
                }
            }
        }

        /// <summary>
        /// Gets the current device state information.
        /// </summary>
        public string DeviceStateInfo
        {
            get
            {
                return this._deviceStateInfo;
            }

            private set
            {
                if (value != this._deviceStateInfo)
                {
                    this._deviceStateInfo = value;
                    this.RaisePropertyChanged("DeviceStateInfo");
                    // HasDeviceStateInfo is computed from this value, so it is notified together
                    // with it.
                    this.RaisePropertyChanged("HasDeviceStateInfo");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device state information is available.
        /// </summary>
        public bool HasDeviceStateInfo
        {
            get
            {
                return this.DeviceStateInfo != null;
            }
        }

        /// <summary>
        /// Maps executor property names onto shell notifications by string match; a renamed
        /// executor property would silently stop updating the shell, and any other names are
        /// ignored.
        /// </summary>
        private void ExecutorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentActivity":
                    if (this._executor.CurrentActivity != null)
                    {
                        // Groups are rebuilt, carrying over execution markers, before the
                        // activity's view model is resolved, so the menu reflects the new activity
                        // by the time the view switches.
                        this.UpdateGroups(true);
                        this.CurrentActivityViewModel = this._viewModelLocator.ResolveViewModel(this._executor.CurrentActivity);
                    }
                    else
                    {
                        this.CurrentActivityViewModel = null;
                    }
                    this.RaisePropertyChanged("HasActivity");
                    this.RaisePropertyChanged("HasNoActivity");
                    // Runs after the markers may have changed so the menu shows the group of the
                    // executing item.
                    this.ExpandedOrCollapseGroup();
                    break;

                case "CurrentPath":
                    this.RaisePropertyChanged("CurrentPath");
                    this.ExpandedOrCollapseGroup();
                    break;

                case "State":
                    this.RaisePropertyChanged("StatusText");
                    break;

                case "CanBack":
                    this.BackCommand.RaiseCanExecuteChanged();
                    break;

                case "CanCancel":
                    this.CancelCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        /// <summary>
        /// Walks the groups in order, collapsing each one until it finds the first group with an
        /// executing item, expands that one and stops; groups after it keep their state. For groups
        /// A, B and C with B executing, A collapses, B expands and C is left alone; with nothing
        /// executing, every group collapses.
        /// </summary>
        private void ExpandedOrCollapseGroup()
        {
            if (this._groups == null) return;

            foreach (var group in this._groups)
            {
                if (group.Items.Any(activity => activity.IsExecuting))
                {
                    group.IsExpanded = true;
                    break;
                }
                else
                {
                    group.IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// Back asks about unsaved data in the current activity only
        /// (ConfirmActivityCancelIfRequired), while Cancel asks about the whole executable. Any
        /// failure, including CurrentTask rejecting an overlapping operation, is logged and not
        /// rethrown.
        /// </summary>
        private async void Back()
        {
            try
            {
                if (this.ConfirmActivityCancelIfRequired())
                {
                    this.CurrentTask = this._executor.BackAsync();
                    await this.CurrentTask;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Uses the executor's default cancel mode, unlike the window-closing path, which cancels
        /// in ShutDown mode.
        /// </summary>
        private async void Cancel()
        {
            try
            {
                if (this.ConfirmExecutableCancelIfRequired(Text.CancelConfirmationTitle, Text.CancelConfirmationMessage))
                {
                    this.CurrentTask = this._executor.CancelAsync();
                    await this.CurrentTask;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private bool CanBack()
        {
            return this._executor.CanBack;
        }

        private bool CanCancel()
        {
            return this._executor.CanCancel;
        }

        /// <summary>
        /// Handles the window's Closing event. Once the core is Shutdowned the close is not
        /// cancelled; otherwise the close is always cancelled first and the application ends
        /// through Application.Current.Shutdown at the end of this method.
        /// </summary>
        public async void OnWindowClosing(object sender, CancelEventArgs e)
        {
            if (this._core.CoreState == CoreState.Shutdowned)
            {
                return;
            }

            Logger.Debug($"Closing requested");

            // Must be set before the first await: the window reads the event args when the handler
            // returns at that await, so setting it later would have no effect.
            e.Cancel = true;

            // Give the activity the chance to ask the user to cancel:
            await Task.Yield();

            try
            {
                // Repeats while the executor still reports CanCancel after each cancel, asking the
                // user each pass when there is unsaved data.
                while (this.CanCancel())
                {
                    if (!this.ConfirmExecutableCancelIfRequired(Text.CloseConfirmationTitle, Text.CloseConfirmationMessage))
                    {
                        // Declining leaves the close cancelled and skips the core shutdown, so the
                        // window stays open.
                        return;
                    }

                    await this._executor.CancelAsync(CancelationMode.ShutDown, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            try
            {
                // ConfirmAndExecuteInteraction does nothing unless a device context exists and the
                // core is Connected, so without a device this goes straight on to the core
                // shutdown.
                await this.ConfirmAndExecuteInteraction(InteractionTrigger.Disconnecting);

                this.CurrentActivityViewModel = null;
                Logger.Debug($"Starting core shutdown");
                await this._core.Shutdown();
            }
            catch (InvalidOperationException ex)
            {
                // Ignore exception about core already shutting down
                Logger.Error(ex);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                // Runs whatever happened above, so the application still ends after a failed core
                // shutdown.
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Async void adapter for the core's event; it logs anything thrown by the async state
        /// handling.
        /// </summary>
        private async void CoreCoreStateChanged(object sender, EventArgs e)
        {
            try
            {
                await this.CoreCoreStateChangedInternal();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Updates the view model to changes of the core's state by showing connection dialogs and groups.
        /// </summary>
        private async Task CoreCoreStateChangedInternal()
        {
            // These three are refreshed for every state, including states the switch below does
            // not handle.
            this.DisconnectCommand.RaiseCanExecuteChanged();
            this.RaisePropertyChanged("IsDeviceAvailable");
            this.RaisePropertyChanged("Context");
            switch (this._core.CoreState)
            {
                case CoreState.Initialized:
                    try
                    {
                        // Each specific DSM failure shows its own message and then calls
                        // Application.Current.Shutdown; the general Exception catch must stay last
                        // or the specific ones would never be reached. Shutdown does not leave
                        // this method, so execution continues after the catch blocks.
                        await this._core.BindToDsm();
                    }
                    catch (DsmNoUserException ex)
                    {
                        Logger.Error("Cannot bind to DSM (DsmNoUserException)", ex);
                        this.NotificationRequest.Raise(
                            new Confirmation(Confirmation.ConfirmationMode.Notification)
                            {
                                Title = LarsText.DsmErrorTitle,
                                Content = LarsText.DsmNoUserErrorDescription,
                                AcceptLabel = Text.Ok
                            });
                        Application.Current.Shutdown();
                    }
                    catch (DsmServiceProviderException ex)
                    {
                        Logger.Error("Cannot bind to DSM (DsmServiceProviderException)", ex);
                        this.NotificationRequest.Raise(
                            new Confirmation(Confirmation.ConfirmationMode.Notification)
                            {
                                Title = LarsText.DsmErrorTitle,
                                Content = LarsText.DsmServiceProviderDescription,
                                AcceptLabel = Text.Ok
                            });
                        Application.Current.Shutdown();
                    }
                    catch (DsmSkillSetException ex)
                    {
                        Logger.Error("Cannot bind to DSM (DsmSkillSetException)", ex);
                        this.NotificationRequest.Raise(
                            new Confirmation(Confirmation.ConfirmationMode.Notification)
                            {
                                Title = LarsText.DsmErrorTitle,
                                Content = LarsText.DsmSkillSetDescription,
                                AcceptLabel = Text.Ok
                            });
                        Application.Current.Shutdown();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Cannot bind to DSM (General problem)", ex);
                        this.NotificationRequest.Raise(
                            new Confirmation(Confirmation.ConfirmationMode.Notification)
                            {
                                Title = LarsText.DsmErrorTitle,
                                Content = LarsText.DsmErrorDescription,
                                AcceptLabel = Text.Ok
                            });
                        Application.Current.Shutdown();
                    }

                    // The connect activity is located by its type's full name and started as a
                    // user activity once the DSM binding step has finished.
                    await this._executor.ActivateActivityAsync(
                        typeof(ConnectActivity).FullName, ActivationFlags.IsUserActivity);
                    break;

                // Ready is the first point where the shell becomes Idle; it also clears any device
                // state text left from a previous device.
                case CoreState.Ready:
                    this.ConnectionStatus = "Base:CoreStateReady";
                    this.DeviceStateInfo = null;

                    // Read DSM user information to display the user name:
                    try
                    {
                        // The user is loaded from the DSM session. On failure an error is shown
                        // and the application is asked to shut down, but User is still notified
                        // and the groups are still built below.
                        this.User = (await this._dsmService.GetDsmSessionAsync()).User;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Cannot get session information from DSM", ex);
                        this.NotificationRequest.Raise(
                            new Confirmation(Confirmation.ConfirmationMode.Notification)
                            {
                                Title = LarsText.DsmErrorTitle,
                                Content = LarsText.DsmErrorDescription,
                                AcceptLabel = Text.Ok
                            });
                        Application.Current.Shutdown();
                    }

                    this.RaisePropertyChanged("User");
                    // With no device context, UpdateGroups falls back to the core's
                    // DefaultDeviceInfo, so a menu exists before any device is connected.
                    this.UpdateGroups(true);
                    this.ShellViewState = ShellViewState.Idle;
                    break;

                case CoreState.IdentifyingDevice:
                    this.ConnectionStatus = "Base:CoreStateIdentifyingDevice";
                    // The identification dialog appears only when a context exists but has no DSM
                    // device assigned.
                    if (this._core.Context != null && this._core.Context.DsmDevice == null)
                    {
                        var viewModel = new IdentificationRequestViewModel(this._core, this._dsmService);
                        await viewModel.Initialize();
                        // Raise reports the result through a callback, so the TaskCompletionSource
                        // turns it into something this method can await before continuing.
                        var tcs = new TaskCompletionSource<IConfirmation>();
                        this.IdentificationRequest.Raise(viewModel, c => tcs.SetResult(c));
                        await tcs.Task;
                        
                        // The core may have left IdentifyingDevice while the dialog was open; the
                        // answer is applied only if it is still in that state. A confirmed dialog
                        // passes the selected device to the core, and a declined one unloads the
                        // device.
                        if (this._core.CoreState == CoreState.IdentifyingDevice)
                        {
                            if (tcs.Task.Result.Confirmed)
                            {
                                try
                                {
                                    await this._core.ConfirmDeviceIdentification(viewModel.SelectedDevice);
                                }
                                catch (Exception ex)
                                {
                                    // Handle exceptions from the core when the identification cannot be confirmed
                                    this.NotificationRequest.Raise(
                                        new Confirmation(Confirmation.ConfirmationMode.Notification)
                                        {
                                            Title = LarsText.Error,
                                            Content = ex.Message,
                                            AcceptLabel = Text.Ok
                                        });
                                }
                            }
                            else
                            {
                                await this._core.UnloadDeviceAsync(CancellationToken.None);
                            }
                        }
                    }
                    break;

                case CoreState.Connected:
                    this.ConnectionStatus = "Base:CoreStateConnected";
                    // The menu is rebuilt on connect only when the core reports the menu as
                    // visible; the Connected interaction is offered either way.
                    if (this._core.GetMenuVisibility())
                    {
                        this.UpdateGroups(true);
                    }
                    await this.ConfirmAndExecuteInteraction(InteractionTrigger.Connected);
                    break;

                case CoreState.Connecting:
                    this.ConnectionStatus = "Base:CoreStateConnecting";
                    break;

                case CoreState.Disconnecting:
                    this.ConnectionStatus = "Base:CoreStateDisconnecting";
                    break;

                case CoreState.Disconnected:
                    this.ConnectionStatus = "Base:CoreStateDisconnected";
                    this.DeviceStateInfo = null;
                    // Rebuilds with false, so items are not marked executing from the old menu;
                    // earlier item view models can still be reused through GetMenuItemViewModel.
                    this.UpdateGroups(false);
                    break;

                case CoreState.LoadingDevice:
                    this.ConnectionStatus = "Base:CoreStateLoadingDevice";
                    // Clearing Groups while a device loads or unloads leaves the menu empty; the
                    // group helpers here all check for null before using it.
                    this.Groups = null;
                    break;

                case CoreState.Uninitialized:
                    this.ConnectionStatus = "Base:CoreStateUninitialized";
                    break;

                case CoreState.ScanningForDevice:
                    this.ConnectionStatus = "Base:CoreStateScanningForDevice";
                    break;

                case CoreState.UnloadingDevice:
                    this.ConnectionStatus = "Base:CoreStateUnloadingDevice";
                    this.Groups = null;
                    break;
            }
        }
        
        private void PromptForReconnect(IEvent e)
        {
            try
            {
                // Prompts only when not connected, and copies the dialog view model's IsCanceled
                // onto the event as it stands after Raise returns.
                if (this._core.CoreState != CoreState.Connected)
                {
                    var viewModel = new ConnectionRequestViewModel(this._core);
                    this.ConnectionRequest.Raise(viewModel);
                    e.IsCanceled = viewModel.IsCanceled;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void NotifyError(IEvent e)
        {
            try
            {
                // The title is fixed; the content is filled in only when the event carries an
                // exception, otherwise the dialog has no body text.
                var evt = e as ErrorEvent;
                var confirmation = new Confirmation(Confirmation.ConfirmationMode.Notification)
                {
                    Title = LarsText.ExecutableStartErrorTitle,
                    AcceptLabel = Text.Ok
                };
                if (evt?.RelatedException != null)
                {
                    confirmation.Content =  string.Format(evt.RelatedException.Message);
                }
                this.NotificationRequest.Raise(confirmation);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private void PromptForDriverInstallation(IEvent e)
        {
            try
            {
                // A direct cast: any other event type throws InvalidCastException, which is logged
                // below, while a null event skips the prompt.
                var evt = (MissingDriverEvent)e;
                var confirmation = new Confirmation(Confirmation.ConfirmationMode.Confirmation)
                {
                    Title = LarsText.SoftwareInstallationRequired
                };
                if (evt != null)
                {
                    // Non-empty description and installer path from the event override the values
                    // on the driver returned by the driver manager for this event's type.
                    var driver = this._driverManager.GetDriver(evt.Type);
                    if (!String.IsNullOrEmpty(evt.Description))
                    {
                        driver.Description = evt.Description;
                    }

                    if (!String.IsNullOrEmpty(evt.InstallerPath))
                    {
                        driver.InstallerPath = evt.InstallerPath;
                    }

                    // The message is the connection failure text, a blank line, then the driver
                    // description.
                    confirmation.Content = LarsText.ConnectionAttemptFailed + "\n\n";
                    confirmation.Content += driver.Description;

                    this.NotificationRequest.Raise(confirmation);

                    // Confirmed is read as it stands after Raise returns. If it is set, the
                    // installer is started from the driver's InstallerPath and the thread handling
                    // the event waits until the installer process exits.
                    if (confirmation.Confirmed)
                    {
                        // Start installer:
                        using (Process installerProc = new Process())
                        {
                            installerProc.StartInfo.FileName = driver.InstallerPath;
                            installerProc.Start();
                            installerProc.WaitForExit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private async void Disconnect()
        {
            try
            {
                // Locks the shell first; the finally block sets Idle again on every path,
                // including the early return when the user declines.
                this.ShellViewState = ShellViewState.Locked;

                // If there is currently an activity, cancel it first:
                if (!this.ConfirmExecutableCancelIfRequired(Text.DisconnectConfirmationTitle, Text.DisconnectConfirmationMessage))
                {
                    return;
                }

                // The executor is cancelled before the disconnect interaction and the device
                // unload, and each step is awaited through CurrentTask so they do not overlap.
                this.CurrentTask = this._executor.CancelAsync();
                await this.CurrentTask;

                // REMARK: Handle errors during the preparation
                try
                {
                    // A failing disconnect interaction is logged and does not stop the unload.
                    await this.ConfirmAndExecuteInteraction(InteractionTrigger.Disconnecting);
                }
                catch (Exception ex)
                {
                    Logger.Error("An exception was thrown during disconnect preparation.", ex);
                }
                
                this.CurrentTask = this._core.UnloadDeviceAsync(CancellationToken.None);
                await this.CurrentTask;
            }
            catch (Exception ex)
            {
                // Failures of the whole disconnect are logged only at debug level and otherwise
                // ignored.
                Logger.Debug("An exception was thrown during disconnect.", ex);
                // Ignored
            }
            finally
            {
                this.ShellViewState = ShellViewState.Idle;
            }
        }

        /// <summary>
        /// Updates the <see cref="Groups"/> property to match the current device info.
        /// </summary>
        /// <param name="checkIfExecuting">
        /// <see langword="true"/> to check whether activities are currently executing;
        /// <see langword="false"/> to resolve executing activities later.
        /// </param>
        private void UpdateGroups(bool checkIfExecuting = true)
        {
            // Uses the connected device's info when a context exists and the core's default info
            // otherwise. The exclusion list exists only with a context; without one, nothing is
            // filtered.
            var deviceInfo = this._core.Context?.DeviceInfo ?? this._core.DefaultDeviceInfo;
            var groups = new List<MenuGroupViewModel>();
            var miscGroup = new MenuGroupViewModel("LARSIII:MiscellaneousMenuGroup");
            var miscItems = new List<IMenuItemViewModel>();
            var deviceInfoExclusionList = this._core.Context?.DeviceInfoExclusionList.GetDeviceInfoExclusionList();

            // The miscellaneous group collects tool items from the connected device and from the
            // core's own tool list; both are tagged with class "Tool" so StartItem routes them to
            // StartTool.
            if (this._core.Context != null)
                miscItems.AddRange(this._core.Context.DeviceInfo.ToolInfos.Select(info =>
                    new MenuItemViewModel<ITool>(
                        this._executor,
                        new Calralio.Core.DeviceInfo.Item
                        {
                            Class = "Tool",
                            Type = info.Type,
                            DisplayName = info.DisplayName
                        })));

            if (this._core.ToolInfos != null)
                miscItems.AddRange(this._core.ToolInfos.Select(info =>
                    new MenuItemViewModel<ITool>(
                        this._executor,
                        new Calralio.Core.DeviceInfo.Item
                        {
                            Class = "Tool",
                            Type = info.Type,
                            DisplayName = info.DisplayName
                        })));

            miscGroup.Items = miscItems;

            foreach (var group in deviceInfo.Groups)
            {
                List<IMenuItemViewModel> groupItem;

                // A device group with the miscellaneous key does not get a group of its own; its
                // items are merged into the shared miscellaneous list.
                if (group.DisplayName== "LARSIII:MiscellaneousMenuGroup")
                {
                    groupItem = miscItems;
                }
                else
                {
                    // Groups are excluded by their translated name, while items below are checked
                    // by both translated and raw name. For example, if the list contains "Zero
                    // Offset", an item is skipped whether its display name translates to that text
                    // or is that text.
                    if (deviceInfoExclusionList?.Contains(LocalizationManager.Translate(group.DisplayName)) == true)
                    {
                        continue;
                    }
                    var viewModel = new MenuGroupViewModel(group.DisplayName);
                    groupItem = new List<IMenuItemViewModel>();
                    viewModel.Items = groupItem;
                    // The group is added before its items are processed, so groups.Last() below
                    // refers to this group.
                    groups.Add(viewModel);
                }

                foreach (var item in group.Items)
                {
                    if (deviceInfoExclusionList?.Contains(LocalizationManager.Translate(item.DisplayName)) == true)
                    {
                        continue;
                    }

                    if (deviceInfoExclusionList?.Contains(item.DisplayName) == true)
                    {
                        continue;
                    }

                    // Only "Activity" and "Executable" items are added from device groups; items
                    // with any other class are skipped.
                    switch (item.Class)
                    {
                        case "Activity":
                        {
                            var viewModel = new MenuItemViewModel<Activity.IActivity>(this._executor, item);
                            // Looks up an item with the same Type in the menu being replaced,
                            // because Groups is only assigned at the end of this method.
                            IMenuItemViewModel current = GetMenuItemViewModel(viewModel.Type);

                            if (checkIfExecuting && this.IsItemAlreadyExecuting(viewModel.Type))
                            {
                                viewModel.SetIsExecuting();
                            }

                            // When a different earlier view model exists for this type, the new
                            // one is dropped and the earlier one is put into the new menu, keeping
                            // its running instance; if it is executing, its group is expanded. The
                            // break leaves the switch so the new view model is not added as well.
                            if (current != null && !viewModel.Equals(current))
                            {
                                viewModel.SetIsNotExecuting();
                                MenuItemViewModel<Activity.IActivity> currentMenuItem = (MenuItemViewModel<Activity.IActivity>)current;
                                if (currentMenuItem.IsExecuting)
                                {
                                    if (ReferenceEquals(groupItem, miscGroup.Items))
                                    {
                                        miscGroup.IsExpanded = true;
                                    }
                                    else
                                    {
                                        groups.Last().IsExpanded = true;
                                    }
                                }
                                groupItem.Add(currentMenuItem);
                                break;
                            }
                            groupItem.Add(viewModel);
                    }
                        break;

                        // Same reuse rule as the Activity case, for executables.
                        case "Executable":
                            {
                                 var viewModel = new MenuItemViewModel<IExecutable>(this._executor, item);
                                var current = GetMenuItemViewModel(viewModel.Type);

                                if (checkIfExecuting && this.IsItemAlreadyExecuting(viewModel.Type))
                                {
                                    viewModel.SetIsExecuting();
                                }

                                if (current != null && !viewModel.Equals(current))
                                {
                                    viewModel.SetIsNotExecuting();
                                    var currentMenuItem = (MenuItemViewModel<IExecutable>)current;

                                    if (currentMenuItem.IsExecuting)
                                    {
                                      if (ReferenceEquals(groupItem, miscGroup.Items))
                                      {
                                          miscGroup.IsExpanded = true;
                                      }
                                      else
                                      {
                                          groups.Last().IsExpanded = true;
                                      }
                                    }
                                    groupItem.Add(currentMenuItem);
                                }
                                else
                                {
                                    groupItem.Add(viewModel);
                                }
                            }
                            break;
                    }
                }
            }

            // The miscellaneous group goes last and only when it has items.
            if (miscGroup.Items.Any())
            {
                groups.Add(miscGroup);
            }

            this.Groups = groups;
        }

        /// <summary>
        /// Returns the first item with the given Type in the current Groups, or null when there are
        /// no groups or no match.
        /// </summary>
        private IMenuItemViewModel GetMenuItemViewModel(string type)
        {
            var group = Groups?.FirstOrDefault(g => g.Items.Any(i => i.Type == type));
            return group?.Items.FirstOrDefault(i => i.Type == type);
        }

        private bool IsItemAlreadyExecuting(string type)
        {
            // Searches only the first group that has any executing item; an executing item of this
            // type in a later group is not found.
            var group = _groups?.FirstOrDefault(g => g.Items.Any(i => i.IsExecuting));
            return group?.Items.FirstOrDefault(i => i.Type == type)?.IsExecuting == true;
        }

        /// <summary>
        /// Asks the user to confirm canceling the current executable if it has unsaved data.
        /// </summary>
        private bool ConfirmExecutableCancelIfRequired(string title, string content)
        {
            // Ask the user whether the activity should be canceled
            if (this._executor.CurrentExecutable != null && this._executor.CurrentExecutable.HasUnsavedData)
            {
               // Returns true when there is no current executable or it has no unsaved data;
               // otherwise the result is the Confirmed flag as it stands after Raise returns.
               var confirmation = new Confirmation(Confirmation.ConfirmationMode.Confirmation)
                {
                    Title = title,
                    Content = content,
                };
                this.CancelConfirmationRequest.Raise(confirmation);

                return confirmation.Confirmed;
            }

            return true;
        }

        /// <summary>
        /// Asks the user to confirm canceling the current activity if it has unsaved data.
        /// </summary>
        private bool ConfirmActivityCancelIfRequired()
        {
            // Ask the user whether the activity should be canceled
            if (this._executor.CurrentExecutable != null && this._executor.CurrentExecutable.CurrentActivity.HasUnsavedData)
            {
                // Checks unsaved data on the executable's current activity, not on the executable
                // itself; Back is the only caller shown.
                var confirmation = new Confirmation(Confirmation.ConfirmationMode.Confirmation)
                {
                    Title = Text.CancelConfirmationTitle,
                    Content = Text.CancelConfirmationMessage
                };
                this.CancelConfirmationRequest.Raise(confirmation);

                return confirmation.Confirmed;
            }

            return true;
        }

        /// <summary>
        /// Offers the device's interaction for a trigger, and only when a device context exists and
        /// the core is Connected. A null task from the device means there is nothing to offer.
        /// </summary>
        private async Task ConfirmAndExecuteInteraction(InteractionTrigger trigger)
        {
            if (this._core.Context == null)
            {
                return;
            }

            if (this._core.CoreState != CoreState.Connected)
            {
                return;
            }

            var interactionTask = this._core.Context.Device.GetInteractionAsync(trigger, CancellationToken.None);
            if (interactionTask != null)
            {
                try
                {
                    // Registering as CurrentTask throws if another tracked operation is still
                    // running; in that case the error is logged and the interaction still proceeds
                    // without being tracked.
                    this.CurrentTask = interactionTask;
                }
                catch (InvalidOperationException ex)
                {
                    Logger.Error(ex.Message);

                    if (interactionTask.GetType() == typeof(UserConfirmation))
                    {
                        interactionTask = this._core.Context.Device.GetExitServiceModeInteractionAsync(trigger, CancellationToken.None);
                    }
                }

                var interaction = await interactionTask;

                if (interaction != null)
                {
                    // A UserConfirmation interaction is shown as a confirmation; any other
                    // interaction is shown as a notification, with a default title when none is
                    // given.
                    var confirmation = new Confirmation(interaction is UserConfirmation
                        ? Confirmation.ConfirmationMode.Confirmation
                        : Confirmation.ConfirmationMode.Notification)
                    {
                        Title = interaction.Title ?? LarsText.Confirm,
                        Content = interaction.Message,
                        Remarks = interaction.Remarks,
                        AllowsRemarks = interaction.AllowsRemarks,
                        AllowsRetry = interaction.AllowsRetry
                    };
                    // When the dialog runs this accept action, the remarks typed in the dialog are
                    // copied back onto the interaction before the device executes it.
                    confirmation.AcceptTask = async c =>
                    {
                        interaction.Remarks = confirmation.Remarks;
                        await this._core.Context.Device.ExecuteInteractionAsync(
                            trigger,
                            interaction,
                            CancellationToken.None);
                    };
                    this.UserInteractionRequest.Raise(confirmation);
                }
            }
        }

        /// <summary>
        /// Tools start without any confirmation. Generic class instantiations are distinct types,
        /// so an item matches at most one branch, and a declined confirmation starts nothing.
        /// </summary>
        public void StartItem(IMenuItemViewModel viewModel)
        {
            // Ignore if the executor is not ready
            if (this._executor.State != ExecutorState.Idle)
            {
                return;
            }

            if (viewModel is MenuItemViewModel<IExecutable> &&
                this.ConfirmExecutableCancelIfRequired(Text.CancelConfirmationTitle, Text.CancelConfirmationMessage))
            {
                this.StartExecutable((MenuItemViewModel<IExecutable>)viewModel);
            }
            else if (viewModel is MenuItemViewModel<Activity.IActivity> &&
                     this.ConfirmExecutableCancelIfRequired(Text.CancelConfirmationTitle, Text.CancelConfirmationMessage))
            {
                this.StartActivity((MenuItemViewModel<Activity.IActivity>)viewModel);
            }
            else if (viewModel is MenuItemViewModel<ITool>)
            {
              this.StartTool((MenuItemViewModel<ITool>)viewModel);
            }
        }

        // ReSharper disable once AsyncVoidMethod
        private async void StartActivity(MenuItemViewModel<Activity.IActivity> viewModel)
        {
            try
            {
                // Marked executing before the await so the menu shows it at once. Activation can
                // change CurrentActivity, which rebuilds Groups, so the view model shown may no
                // longer be this one; the lookup afterwards stores the instance on whichever view
                // model is now in the menu and clears this one's flag if it was replaced.
                viewModel.SetIsExecuting();

                Activity.IActivity activity = await this._executor.ActivateActivityAsync(
                    viewModel.Item,
                    ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);
                IMenuItemViewModel current = GetMenuItemViewModel(viewModel.Type);

                if (viewModel.Equals(current))
                {
                    viewModel.CurrentInstance = activity;
                }
                else
                {
                    viewModel.SetIsNotExecuting();
                    ((MenuItemViewModel<Activity.IActivity>)current).CurrentInstance = activity;
                }
            }
            catch (Exception ex)
            {
                // On failure the markers are reset and the menu is rebuilt without carrying
                // markers over; cancellation and connection-required failures are expected and not
                // logged.
                viewModel.CurrentInstance = null;
                viewModel.SetIsNotExecuting();
                this.UpdateGroups(false);

                if (ex is OperationCanceledException)
                {
                    return;
                }
                if (ex is ConnectionRequiredException)
                {
                    return;
                }

                Logger.Error(ex);
            }
        }

        // ReSharper disable once AsyncVoidMethod
        private async void StartExecutable(MenuItemViewModel<IExecutable> viewModel)
        {
            try
            {
                // Mirrors StartActivity for executables, using ActivateExecutableAsync with the
                // same flags and the same follow-up lookup in Groups.
                viewModel.SetIsExecuting();
                IExecutable executable = await this._executor.ActivateExecutableAsync(
                    viewModel.Item,
                    ActivationFlags.IsUserActivity | ActivationFlags.Enqueue);

                IMenuItemViewModel current = GetMenuItemViewModel(viewModel.Type);

                if (viewModel.Equals(current))
                {
                    viewModel.CurrentInstance = executable;
                }
                else
                {
                    viewModel.SetIsNotExecuting();
                    ((MenuItemViewModel<IExecutable>)current).CurrentInstance = executable;
                }
            }
            catch (Exception ex)
            {
                viewModel.CurrentInstance = null;
                viewModel.SetIsNotExecuting();
                this.UpdateGroups(false);

                if (ex is OperationCanceledException)
                {
                    return;
                }
                if (ex is ConnectionRequiredException)
                {
                    return;
                }

                Logger.Error(ex);
            }
        }

        public async void StartTool(MenuItemViewModel<ITool> viewModel)
        {
            try
            {
                // Tools are started by type name through the core, without checking the executor
                // state.
                await this._core.StartToolAsync(viewModel.Type);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        public async void StartTerminalTool()
        {
            try
            {
                // Starts a fixed tool by its full type name, with the same logging-only error
                // handling as StartTool.
                await this._core.StartToolAsync("PRIRONOR.Calralio.Tools.SerialTerminalTool");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Saves the user settings and prompts the user settings dialog.
        /// </summary>
        private void OpenUserSettings()
        {
            // Creates a new settings view model each time the dialog opens; this class keeps no
            // settings state between openings.
            this.SettingsRequest.Raise(new SettingsViewModel());
        }
    }
}
