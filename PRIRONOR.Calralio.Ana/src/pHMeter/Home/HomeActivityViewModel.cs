/*
 * Exposes the pH meter home activity to the view: connection and update flags, technician, device,
 * instrument and module details, a reconnect status text, and commands to reconnect, refresh and
 * open a document. Every PropertyChanged from the activity re-raises all of this model's
 * properties, so bindings follow each refresh. Core state changes update the status text and the
 * reconnect command until the core reports Unknown, after which the model stops listening to the
 * core. Refresh and reconnect swallow their exceptions, so failures show only through the
 * activity's flags.
 */
namespace PRIRONOR.Calralio.Ana.pHMeter.Home
{
   using PRIRONOR.Calralio.Connector;
   using PRIRONOR.Calralio.Logging;
   using PRIRONOR.Calralio.Properties;
   using Prism.Commands;
   using System;
   using System.Collections.Generic;
   using System.Globalization;
   using System.Threading;

   public class HomeActivityViewModel : ObservableObject, IViewModel
   {
      private string _reconnectStatus = string.Empty;

      /// <summary>
      /// Cleared while a refresh runs so RefreshCommand is disabled; Refresh's finally block
      /// restores it even after a failure.
      /// </summary>
      private bool _canRefresh = true;

      private readonly HomeActivity _activity;

      protected readonly ICore _core;

      protected readonly IMediaManager MediaManager;

      /// <summary>
      /// Document key that HasOpenDocument1 checks and OpenDocument1 opens; derived view models can
      /// assign another one.
      /// </summary>
      protected string DocumentNumber = "ServiceManual";

      public HomeActivityViewModel(
         HomeActivity activity,
         ICore core,
         IMediaManager mediaManager)
      {
         if (activity == null)
         {
            throw new ArgumentNullException(nameof(activity));
         }
         if (core == null)
         {
            throw new ArgumentNullException(nameof(core));
         }
         if (mediaManager == null)
         {
            throw new ArgumentNullException(nameof(mediaManager));
         }

         this._activity = activity;
         this._core = core;
         this.MediaManager = mediaManager;

         this.ReconnectCommand = new DelegateCommand(this.Reconnect, this.CanReconnect);
         this.RefreshCommand = new DelegateCommand(this.Refresh, this.CanRefresh);
         this._activity.PropertyChanged += this._activity_PropertyChanged;
         // Refresh and reconnect status depend on this event; the handler removes itself when the
         // core reaches Unknown.
         this._core.CoreStateChanged += this._core_CoreStateChanged;
         this.OpenDocumentCommand1 = new DelegateCommand(this.OpenDocument1);
      }

      public string Name => this._activity.Name;

      public DelegateCommand ReconnectCommand { get; }

      public DelegateCommand RefreshCommand { get; }

      /// <summary>
      /// These three flags are mutually exclusive and exactly one is true: connected and updated,
      /// not connected, or connected but not updated.
      /// </summary>
      public bool IsConnectedAndUpdated => this._activity.IsConnected && this._activity.IsUpdated;

      public bool IsNotConnected => !this._activity.IsConnected;

      public bool IsNotUpdated => this._activity.IsConnected && !this._activity.IsUpdated;

      public string ServiceTechnicianName => this._activity.ServiceTechnician;

      /// <summary>
      /// These read through to Device on every access, so they show the latest refresh once all
      /// properties are re-raised.
      /// </summary>
      public string ClusterID => this._activity.Device.ClusterID;

      /// <summary>
      /// A null date becomes empty text; otherwise the current culture's short date pattern is
      /// used.
      /// </summary>
      public string LastServiceDate => this._activity.Device.LastServiceDate?.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) ?? string.Empty;

      public string NextServiceDate => this._activity.Device.NextServiceDate?.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) ?? string.Empty;

      public bool HasNextServiceDate => this._activity.HasNextServiceDate;

      public string BalanceModel => this._activity.Device.BalanceModel;

      public string SerialNumber => this._activity.Device.SerialNumber;

      public pHMeterInstrumentInfo InstrumentInfo => this._activity.Device.InstrumentInfo;

      /// <summary>
      /// Each of these yields null when InstrumentInfo is null.
      /// </summary>
      public string ConfigurationInstrument => this.InstrumentInfo?.ConfigurationInstrument;

      public string DescriptionInstrument => this.InstrumentInfo?.DescriptionInstrument;

      public string SwIdentificationNumberInstrument => this.InstrumentInfo?.SwIdentificationNumberInstrument;

      public string SwVersionInstrument => this.InstrumentInfo?.SwVersionInstrument;

      public string SerialNumberInstrument => this.InstrumentInfo?.SerialNumberInstrument;

      public string TdnrNumberInstrument => this.InstrumentInfo?.TdnrNumberInstrument;

      public List<string> ConfigurationModules => this.InstrumentInfo?.ConfigurationModules;

      public List<string> DescriptionModules => this.InstrumentInfo?.DescriptionModules;

      public List<string> SwIdentificationNumberModules => this.InstrumentInfo?.SwIdentificationNumberModules;

      public List<string> SwVersionModules => this.InstrumentInfo?.SwVersionModules;

      public List<string> SerialNumberModules => this.InstrumentInfo?.SerialNumberModules;

      public List<string> TdnrNumberModules => this.InstrumentInfo?.TdnrNumberModules;

      /// <summary>
      /// True when the list has at least one entry, so a single module is enough; a null list gives
      /// null &gt; 0, which is false.
      /// </summary>
      public bool HasMultipleTypes => this.DescriptionModules?.Count > 0;

      public bool HasMultipleSNR => this.SerialNumberModules?.Count > 0;

      public bool HasMultipleSwVersion => this.SwVersionModules?.Count > 0;

      public string ReconnectStatus
      {
         get
         {
            return this._reconnectStatus;
         }

         private set
         {
            // Change is raised only when the text actually differs.
            if (this._reconnectStatus != value)
            {
               this._reconnectStatus = value;
               this.RaisePropertyChanged(nameof(this.ReconnectStatus));
            }
         }
      }

      /// <summary>
      /// Each core change re-checks CanReconnect, then maps the state to status text. Unknown
      /// clears the text and unsubscribes, so later states leave it unchanged. DeviceLoaded and
      /// Suspended clear it, transitional states show a localized message, and any state not listed
      /// keeps the previous text.
      /// </summary>
      protected virtual void _core_CoreStateChanged(object sender, EventArgs e)
      {
         this.ReconnectCommand.RaiseCanExecuteChanged();
         switch (this._core.CoreState)
         {
            case CoreState.Unknown:
               {
                  this._core.CoreStateChanged -= this._core_CoreStateChanged;
                  this.ReconnectStatus = string.Empty;
                  break;
               }

            case CoreState.DeviceLoaded:
            case CoreState.Suspended:
               {
                  this.ReconnectStatus = string.Empty;
                  break;
               }

            case CoreState.Connecting:
               {
                  this.ReconnectStatus = Text.CoreStateConnecting;
                  break;
               }

            case CoreState.Disconnecting:
               {
                  this.ReconnectStatus = Text.CoreStateDisconnecting;
                  break;
               }

            case CoreState.DeviceLoading:
               {
                  this.ReconnectStatus = Text.CoreStateLoadingDevice;
                  break;
               }

            case CoreState.DeviceLoadWaiting:
               {
                  this.ReconnectStatus = Text.CoreStateUninitialized;
                  break;
               }

            case CoreState.Scanning:
               {
                  this.ReconnectStatus = Text.CoreStateScanningForDevice;
                  break;
               }

            case CoreState.Identifying:
               {
                  this.ReconnectStatus = Text.CoreStateIdentifyingDevice;
                  break;
               }

            case CoreState.DeviceUnloading:
               {
                  this.ReconnectStatus = Text.CoreStateUnloadingDevice;
                  break;
               }
         }
      }

      /// <summary>
      /// Any activity property change, whatever its name, re-raises every property here and
      /// re-checks CanReconnect.
      /// </summary>
      protected virtual void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         this.RaiseAllPropertiesChanged();
         this.ReconnectCommand.RaiseCanExecuteChanged();
      }

      /// <summary>
      /// This async void command handler swallows every exception, connector-specific or not, and
      /// the reconnect cannot be cancelled.
      /// </summary>
      private async void Reconnect()
      {
         try
         {
            await this._core.ReconnectAsync(CancellationToken.None);
         }
         catch (ConnectorNoDeviceFoundException)
         {
         }
         catch (ConnectorException)
         {
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Reconnect is offered only while the core is Suspended.
      /// </summary>
      private bool CanReconnect()
      {
         return this._core.CoreState == CoreState.Suspended;
      }

      /// <summary>
      /// Disables RefreshCommand during the update to block overlapping refreshes. Exceptions are
      /// swallowed, and because a failing UpdateContent stops before setting IsUpdated, the
      /// previous flags stay.
      /// </summary>
      private async void Refresh()
      {
         try
         {
            this._canRefresh = false;
            this.RefreshCommand.RaiseCanExecuteChanged();

            await this._activity.UpdateContent(CancellationToken.None);
         }
         catch (Exception)
         {
         }
         finally
         {
            this._canRefresh = true;
            this.RefreshCommand.RaiseCanExecuteChanged();
         }
      }

      private bool CanRefresh()
      {
         return this._canRefresh;
      }

      public DelegateCommand OpenDocumentCommand1 { get; }

      /// <summary>
      /// Evaluated on every read; change for it is raised only through the re-raise of all
      /// properties.
      /// </summary>
      public bool HasOpenDocument1 => this.MediaManager.IsDocumentAvailable(this.DocumentNumber);

      /// <summary>
      /// OpenDocumentCommand1 has no can-execute predicate, so it is enabled whatever
      /// HasOpenDocument1 returns.
      /// </summary>
      protected virtual void OpenDocument1()
      {
         this.MediaManager.OpenDocument(this.DocumentNumber);
      }
   }
}
