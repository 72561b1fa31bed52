/*
 * Drives the pH meter home screen. On activation it subscribes to core state changes, sends a mode
 * command to the instrument, refreshes device content, and publishes connection, update and
 * technician state for a view model. When the core is suspended, the content is marked stale, and
 * the next transition to the loaded device state reloads it. Each activity writes a connect record
 * after its first successful refresh. Through the closing handler it hands to the core context, it
 * also writes a disconnect record when closing with a device loaded. Both records carry the
 * technician name, instrument and module details, cluster ID and service dates.
 */
namespace PRIRONOR.Calralio.Ana.pHMeter.Home
{
   using PRIRONOR.Calralio.Balance;
   using PRIRONOR.Calralio.Balance.Record;
   using PRIRONOR.Calralio.DSM;
   using PRIRONOR.Calralio.Logging;
   using PRIRONOR.Calralio.Record;
   using PRIRONOR.Calralio.Sics;
   using System;
   using System.Globalization;
   using System.Threading;
   using System.Threading.Tasks;

   public class HomeActivity : Activity.BaseActivity
   {
      private static readonly ILogger Logger = new Logger();

      private readonly IBalanceModeManager _balanceModeManager;

      protected readonly ICore _core;

      private readonly IDsmSession _dsmSession;

      protected readonly IRecordService RecordService;

      protected readonly ISicsClient _sicsClient;

      /// <summary>
      /// Set when the core reports Suspended and cleared only after a reload succeeds, so a failed
      /// reload is tried again on the next DeviceLoaded transition.
      /// </summary>
      protected bool _requiresUpdateWhenReconnected;

      private bool _isUpdated;

      /// <summary>
      /// Limits the connect record to at most one per activity instance, however often
      /// UpdateContent runs.
      /// </summary>
      private bool _connectRecordCreated;

      private string _serviceTechnician;

      private HomeState _state;

      private IpHMeterDevice _device;

      public HomeActivity(
          IBalanceModeManager balanceModeManager,
          ICore core,
          IpHMeterDevice device,
          IDsmSession dsmSession,
          IRecordService recordService,
          ISicsClient sicsClient)
      {
         if (balanceModeManager == null)
         {
            throw new ArgumentNullException(nameof(balanceModeManager));
         }
         if (core == null)
         {
            throw new ArgumentNullException(nameof(core));
         }
         if (device == null)
         {
            throw new ArgumentNullException(nameof(device));
         }
         if (dsmSession == null)
         {
            throw new ArgumentNullException(nameof(dsmSession));
         }
         if (recordService == null)
         {
            throw new ArgumentNullException(nameof(recordService));
         }
         this._balanceModeManager = balanceModeManager;

         this._core = core;
         this._dsmSession = dsmSession;
         this.Device = device;
         // Hands ClosingHandler to the shared core context so the core can call it when closing.
         this._core.Context.ClosingHandler = this.ClosingHandler;
         this.RecordService = recordService;
         this._sicsClient = sicsClient;
      }

      public enum HomeState
      {
         None,
         SwitchingMode,
         AwaitingApprovedModeSwitch
      }

      public override String Name => string.Empty;

      protected IBalanceModeManager BalanceModeManager => this._balanceModeManager;

      public HomeState State
      {
         get
         {
            return this._state;
         }

         protected set
         {
            this._state = value;
         }
      }

      /// <summary>
      /// True only in DeviceLoaded; Suspended and every transitional state count as not connected.
      /// </summary>
      public bool IsConnected => this._core.CoreState == CoreState.DeviceLoaded;

      public IpHMeterDevice Device
      {
         get
         {
            return this._device;
         }

         set
         {
            this._device = value;
         }
      }

      /// <summary>
      /// False when Device is null as well as when it has no next service date.
      /// </summary>
      public bool HasNextServiceDate => this.Device?.NextServiceDate != null;

      public bool IsUpdated
      {
         get
         {
            return this._isUpdated;
         }

         protected set
         {
            this._isUpdated = value;
            this.RaisePropertyChanged(nameof(this.IsUpdated));
         }
      }

      public string ServiceTechnician
      {
         get
         {
            return this._serviceTechnician;
         }

         private set
         {
            this._serviceTechnician = value;
            this.RaisePropertyChanged(nameof(this.ServiceTechnician));
         }
      }

      /// <summary>
      /// With a device loaded, writes the disconnect record first and then refreshes device
      /// content; in any other core state it does nothing. The record therefore uses technician and
      /// instrument data from the previous refresh.
      /// </summary>
      private async Task ClosingHandler(CancellationToken cancellationToken)
      {
         if (this._core.CoreState == CoreState.DeviceLoaded)
         {
            this.CreateRecord(cancellationToken, "Base:Disconnect");

            await this.Device.UpdateContentAsync(cancellationToken);
         }
      }

      /// <summary>
      /// This async void event handler catches and logs every failure of CheckCoreState, so no
      /// exception escapes it.
      /// </summary>
      protected async void _core_CoreStateChanged(object sender, EventArgs e)
      {
         try
         {
            await this.CheckCoreState();
         }
         catch (Exception exception)
         {
            Logger.Error(exception);
         }
      }

      /// <summary>
      /// A Suspended state only marks content stale. A later DeviceLoaded state with that mark
      /// reloads content and clears the mark on success; on failure it sets IsUpdated false and
      /// keeps the mark. The IsConnected change is raised in every case so bindings re-read it.
      /// </summary>
      protected virtual async Task CheckCoreState()
      {
         if (this._core.CoreState == CoreState.Suspended)
         {
            this._requiresUpdateWhenReconnected = true;
         }
         else if (this._core.CoreState == CoreState.DeviceLoaded && this._requiresUpdateWhenReconnected)
         {
            try
            {
               await this.UpdateContent(this.CancellationTokenSource.Token);
               this._requiresUpdateWhenReconnected = false;
            }
            catch (Exception exception)
            {
               this.IsUpdated = false;
               Logger.Error("Updating content threw an exception", exception);
            }
         }

         this.RaisePropertyChanged("IsConnected");
      }

      protected override async Task OnActivateAsync(CancellationToken cancellationToken)
      {
         // Subscribes before the first state check so transitions during activation still reach
         // CheckCoreState; OnDeactivate removes the same handler.
         this._core.CoreStateChanged += this._core_CoreStateChanged;

         try
         {
            await CheckCoreState();

            // While suspended, the mode switch and refresh are skipped; CheckCoreState has already
            // set the stale mark, so the reload happens once DeviceLoaded is reported.
            if (this._core.CoreState != CoreState.Suspended)
            {
               // The mode switch runs before the refresh, and if it throws, the refresh is skipped
               // and the catch below sets IsUpdated false. It uses the activity's own token
               // source, not the activation token.
               await this.SwitchBalanceMode(this.CancellationTokenSource.Token);
               await this.UpdateContent(cancellationToken);
            }
         }
         catch (Exception exception)
         {
            this.IsUpdated = false;
            Logger.Error("Updating content threw an exception", exception);
         }
      }

      protected override void OnDeactivate()
      {
         this._core.CoreStateChanged -= this._core_CoreStateChanged;
      }

      /// <summary>
      /// Sends one SICS status command with argument 1 and a 5000 ms timeout; a failure is written
      /// to the console and rethrown so the caller sees it.
      /// </summary>
      protected virtual async Task SwitchBalanceMode(CancellationToken cancellationToken)
      {
         try
         {
            var command = new StatusCommand(this._sicsClient, "XP0600", "I4")
            {
               TimeoutMs = 5000
            };
            await command .AddArgument(1).ExecuteAsync(cancellationToken, true);
         }
         catch (Exception e)
         {
            Console.WriteLine(e);
            throw;
         }
      }

      /// <summary>
      /// Refreshes device data, then copies the DSM user's display name, sets IsUpdated and raises
      /// change for every property. If the device refresh throws, none of these steps run and
      /// IsUpdated keeps its previous value.
      /// </summary>
      public async Task UpdateContent(CancellationToken cancellationToken)
      {
         await this.Device.UpdateContentAsync(cancellationToken);

         this.ServiceTechnician = this._dsmSession.User.DisplayName;

         this.IsUpdated = true;
         this.RaiseAllPropertiesChanged();

         if (!this._connectRecordCreated)
         {
            this.CreateRecord(cancellationToken, "Base:Connect");
            this._connectRecordCreated = true;
         }
      }

      /// <summary>
      /// Builds one record from the current technician and device data and finishes it under
      /// taskName. StartRecord gets the runtime type's full name, so a derived activity records
      /// under its own type. A failure while building is logged at debug level only, and
      /// FinishRecord still runs; since AppendPart is the last step, such a failure leaves the
      /// record without this part.
      /// </summary>
      protected virtual void CreateRecord(CancellationToken cancellationToken, String taskName)
      {
         try
         {
            this.RecordService.StartRecord(this.GetType().FullName);
            this.RecordService.AddConversionDictionary(RecordHelper.ConversionDictionary);
            {
               var result = new FormattedResult();
               result.AppendTitle(
                  new Title() { Key = "Balance:GeneralTitle" });

               result.AppendParameter(
                  new Parameter() { Key = "Balance:ServiceTechnicianName", Value = this.ServiceTechnician });

               result.AppendTitle(
                  new Title() { Key = "Balance:SystemTitle" });

               result.AppendParameter(
                  new Parameter() { Key = "", Value = "" });

               var instrumentInfo = this.Device.InstrumentInfo;
               result.AppendParameter(
                  new Parameter() { Key = "Ana:Type", Value = instrumentInfo.DescriptionInstrument });

               // Module rows carry the label key only on the first row. For example, modules A and
               // B give rows (Ana:TypeModules, A) and (empty key, B), and an empty list adds no
               // rows.
               int i = 0;
               foreach (var item in instrumentInfo.DescriptionModules)
               {
                  result.AppendParameter(
                     new Parameter() { Key = i == 0 ? "Ana:TypeModules" : "", Value = item });
                  i++;
               }

               result.AppendParameter(
                  new Parameter() { Key = "", Value = "" });

               result.AppendParameter(
                  new Parameter() { Key = "Ana:SNRInstrument", Value = instrumentInfo.SerialNumberInstrument });

               i = 0;
               foreach (var item in instrumentInfo.SerialNumberModules)
               {
                  result.AppendParameter(
                     new Parameter() { Key = i == 0 ? "Ana:SNRModules" : "", Value = item });
                  i++;
               }

               result.AppendParameter(
                  new Parameter() { Key = "", Value = "" });

               result.AppendParameter(
                  new Parameter() { Key = "Ana:SWVersionInstrument", Value = instrumentInfo.SwVersionInstrument });

               i = 0;
               foreach (var item in instrumentInfo.SwVersionModules)
               {
                  result.AppendParameter(
                     new Parameter() { Key = i == 0 ? "Ana:SWVersionModules" : "", Value = item });
                  i++;
               }

               result.AppendParameter(
                  new Parameter() { Key = "", Value = "" });

               result.AppendParameter(
                  new Parameter() { Key = "Ana:ClusterID", Value = this.Device.ClusterID });

               result.AppendParameter(
                  new Parameter() { Key = "", Value = "" });

               // Formats with the current culture's short date pattern; a missing last service
               // date gives a null value.
               result.AppendParameter(
                  new Parameter { Key = "Ana:LastService", Value = this.Device.LastServiceDate?.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) });

               // The next service row is added only when a next date exists.
               if (this.HasNextServiceDate)
               {
                  result.AppendParameter(
                     new Parameter { Key = "Ana:NextService", Value = this.Device.NextServiceDate?.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) });
               }

               this.RecordService.AppendPart(result);
            }
         }
         catch (Exception e)
         {
            Logger.Debug(e);
         }

         this.RecordService.FinishRecord(taskName);
      }
   }
}
