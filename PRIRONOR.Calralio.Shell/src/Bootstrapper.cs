/*
 * Builds and wires the whole application at startup. Run wraps RunInternal, logs any failure and
 * rethrows it. RunInternal sets up logging, the global exception handlers and the UI locale. It
 * then creates the core, the executor, the DSM service clients, the shell view-model and view, and
 * the view and tool managers, and injects the shared instances into the StructureMap container.
 * Only after that does it show the shell and initialize the core with the container. Finally it
 * tries to open a DirectConnect host and start a network service advertisement; a failure in
 * either is logged and does not stop startup, and StopAdvertiseService undoes the advertisement on
 * exit.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Core;
using PRIRONOR.Calralio.Core.DependencyInjection;
using PRIRONOR.Calralio.Core.DSM;
using PRIRONOR.Calralio.Core.Record;
using PRIRONOR.Calralio.DirectConnect.v2;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.DSM.PsdFile.V1;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Shell.Properties;

using StructureMap;

namespace PRIRONOR.Calralio.Shell
{
	/// <summary>
	/// The fields keep the view and tool managers and the executor reachable after RunInternal
	/// returns; every other object built there lives only through whatever it is passed to or the
	/// container.
	/// </summary>
	internal class Bootstrapper
	{
		/// <summary>
		/// A single static logger used by every method here, including the background advertisement
		/// task and the static DisplayIPv4NetworkInterfaces.
		/// </summary>
		private static readonly ILogger Logger = new Logger();

		private ViewManager _viewManager;
		private ToolViewModelManager _toolViewModelManager;
		private ToolViewManager _toolViewManager;
		private IExecutor _executor;

		/// <summary>
		/// Created together with the bootstrapper, so it is never null here; its IsAdvertise flag
		/// decides whether starting or stopping the advertisement does anything.
		/// </summary>
		private readonly ServiceDiscovery.ServiceDiscovery _serviceDiscovery = new ServiceDiscovery.ServiceDiscovery();

		private string ApplicationTitle
		{
			get
			{
				if (Assembly.GetExecutingAssembly().GetName().Version.Build == 0)
				{
					return @"LARS III - Developer Build " + Assembly.GetExecutingAssembly().GetName().Version;
				}
				return @"LARS III - " + Assembly.GetExecutingAssembly().GetName().Version;
			}
		}

		public void Run()
		{
			//create our main window
			try
			{
				RunInternal();
			}
			catch (Exception ex)
			{
				// A fresh Logger is created for this one message, and any failure of its own is
				// swallowed so the original exception is the one that propagates.
				Logger logger = new Logger();
				try
				{
					logger.Error(ex);
				}
				catch (Exception)
				{
				}

				// The rethrow keeps the original stack and lets the caller react, as App.OnStartup
				// does by showing the error box and shutting down.
				throw;
			}
		}

		private void RunInternal()
		{
			// set the logger delegate to be used from now on within the LARS III library
			LoggerLocator.SetGetLoggerDelegate(() => new Log4NetLogger());

			//write information about the application and the environment into log file
			Logger.Info(ApplicationTitle);
			LogEnvironment();

			//gets called whenever an exception is thrown in a WPF event handler
			Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;

			// gets called whenever an unhandled exception is thrown in our app domain (related to multithreading etc.)
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			// if no language is defined, use english culture
			if (string.IsNullOrEmpty(Settings.Default.Language))
			{
				// Assigned on the settings object but not saved here; either way the locale call
				// below always receives a non-empty code.
				Settings.Default.Language = @"en";
			}

			// Set GUI locale code.
			PRIRONOR.Calralio.Localization.LocalizationManager.SetLocale(Settings.Default.Language);

			// Register locale resources of Calralio.Base.
			PRIRONOR.Calralio.Localization.LocalizationManager.RegisterResourceManager(PRIRONOR.Calralio.Properties.Text.ResourceManager, "Base");
			// The resource managers are registered under the keys "Base" and "LARSIII" after the
			// locale has been set.
			PRIRONOR.Calralio.Localization.LocalizationManager.RegisterResourceManager(LarsText.ResourceManager, "LARSIII");

			// get the deployment info (relative path to Lars core resources tools etc.)
			DeploymentInfo deploymentInfo = new DeploymentInfo(AppDomain.CurrentDomain.BaseDirectory);

			// configure the container
			Container container = new Container(new ApplicationTypeRegistry(deploymentInfo, new[] { typeof(Control) }));

			// setup our ICore
			Core.Core core = new Core.Core();

			// One EventNotifier instance is shared by the executor, the shell view-model, the
			// container and the media manager.
			EventNotifier eventNotifier = new EventNotifier();

			// create ICoreManager and IExecutor
			_executor = new Executor((ICoreManager)core, eventNotifier);

			// setup our IViewModelLocator
			ViewModelLocator viewModelLocator = new ViewModelLocator(core);

			// create DSM service provider
			ArmServiceClient dsmServiceProvider = new ArmServiceClient();
			// The same ArmServiceClient instance backs the DSM service, the file store, the XML
			// record processor and the IArmService registration.
			DsmService dsmService = new DsmService(dsmServiceProvider);

			// Create the driver manager
			DriverManager driverManager = new DriverManager(core);

			// create shell view model, view and shell
			ShellViewModel shellViewModel = new ShellViewModel(ApplicationTitle, core, dsmService, _executor, viewModelLocator, eventNotifier, driverManager);

			// The view receives its view-model through the constructor before its XAML is loaded.
			ShellView shellView = new ShellView(shellViewModel);
			// LoadComponent loads the markup into this existing instance; it must run before
			// FindName, which can only find elements declared in that markup.
			Application.LoadComponent(shellView, new Uri("/LARSIII;component/shellview.xaml", UriKind.Relative));

			// find the control where activities will be rendered
			ContentControl activityControl = shellView.FindName("ActivityControl") as ContentControl;
			// Without this control the view manager has nowhere to render activities, so startup
			// aborts and the exception reaches Run.
			if (activityControl == null)
			{
				throw new Exception("ActivityControl not found.");
			}

			// setup our view locator, view manager, model view manager and tool view manager
			ViewLocator viewLocator = new ViewLocator(core);
			// Both managers share one ViewLocator, so they share its cache of resolved views.
			_viewManager = new ViewManager(shellViewModel, viewLocator, activityControl);
			_toolViewModelManager = new ToolViewModelManager(core, viewModelLocator);
			_toolViewManager = new ToolViewManager(_toolViewModelManager, viewLocator);

			// setup extensions
			container.Inject(typeof(IEventNotifier), eventNotifier);
			// The tap service is registered as one fixed instance, while ISerialInterfaceTap is
			// mapped to a type, so the container builds a tap on each request.
			container.Inject(typeof(ISerialInterfaceTapService), new SerialTapService(core));
			container.Configure(
				expression => { expression.For<ISerialInterfaceTap>().Use<SerialInterfaceTap>(); });

			
			// One Core object is registered under three interfaces, so all three resolve to the
			// same instance.
			container.Inject(typeof(ICore), core);
			container.Inject(typeof(ICoreManager), core);
			container.Inject(typeof(IActivityFactory), core);

			// set default services
			PsdFileServiceClient psdFileServiceProvider = new PsdFileServiceClient();

			container.Inject(typeof(IArmService), dsmServiceProvider);
			container.Inject(typeof(IPsdFileService), psdFileServiceProvider);
			container.Inject(typeof(IDsmService), dsmService);

			// Driver Manager
			container.Inject(typeof(IDriverManager), driverManager);

			// The file store wraps the same DSM client and is then shared with the container and
			// the media manager.
			DsmFileStore fileStore = new DsmFileStore(dsmServiceProvider);

			container.Inject(typeof(IFileStore), fileStore);

			var recordService = new RecordService(core);
			// The XML processor is added before the record service is registered.
			recordService.AddProcessor(new XmlRecordProcessor(core, dsmServiceProvider));

			container.Inject(typeof(PRIRONOR.Calralio.Record.IRecordService), recordService);

			// Media manager
			container.Inject(typeof(IMediaManager), new MediaManager(core, fileStore, eventNotifier));

			// The shell is shown before core.Initialize, so the window is already visible while
			// the core initializes.
			shellView.Show();

			// Every Inject and Configure call above runs before this one, so the container given
			// to the core already holds all of those services.
			core.Initialize(container, dsmService, deploymentInfo, new[] { typeof(Control) }, _executor);

			// open DirectConnect service
			try
			{
				// The DirectConnect host is optional: if opening it fails, the error is logged,
				// nothing is registered in the container, and startup goes on.
				DirectConnectServiceProxyV2 directConnectServiceProxyV2 = new DirectConnectServiceProxyV2();
				directConnectServiceProxyV2.OpenHost();

				container.Inject(typeof(IDirectConnectServerV2), directConnectServiceProxyV2);
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to open service host.", ex);
			}
			

            //start advertise service
            if (_serviceDiscovery != null && _serviceDiscovery.IsAdvertise == false)
            {
                try
                {
                    // StartAdvertiseService returns as soon as its task is queued, so this catch
                    // only covers failures in scheduling it; exceptions inside the task are not
                    // caught here.
                    StartAdvertiseService();
                }
                catch
                {
                    Logger.Debug("Failed to start AdvertiseService");
                }
            }
		}

		/// <summary>
		/// Only logs the exception object; nothing here changes whether the process terminates.
		/// </summary>
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Logger.Fatal("Unhandled exception in app domain: " + e.ExceptionObject);
		}

		private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			// e.Handled is left unchanged, so WPF's default handling still applies after the log
			// entry is written.
			Logger.Fatal("Unhandled exception on main thread", e.Exception);
		}

		private void LogEnvironment()
		{
			// Environment details are written once per start so that log files from different
			// machines can be compared.
			Logger.Info(string.Format("OS platform: {0}", Environment.OSVersion.Platform));
			Logger.Info(string.Format("OS version: {0}", Environment.OSVersion.VersionString));
			Logger.Info(string.Format("OS service pack: {0}", Environment.OSVersion.ServicePack));
			Logger.Info(string.Format("OS 64bit: {0}", Environment.Is64BitOperatingSystem));
			Logger.Info(string.Format("CLR version: {0}", Environment.Version));				
			Logger.Info(string.Format("Current ui culture: {0}", Thread.CurrentThread.CurrentUICulture));
			Logger.Info(string.Format("Current culture: {0}", Thread.CurrentThread.CurrentCulture));
		}

        private void StartAdvertiseService()
		{
			// Runs on a thread-pool task, so interface enumeration, the DNS lookup and Start
			// happen off the UI thread and RunInternal does not wait for them.
			Task.Run(() =>
			{
				//Record All NIC
				DisplayIPv4NetworkInterfaces();

				//Find the Ethernet NIC
				foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
				{
					Logger.Debug(String.Format("{0} ({1})", ni.Name, ni.NetworkInterfaceType));
					// Only Ethernet-type interfaces have their unicast addresses logged; every
					// other interface is logged by name and type only.
					if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
					{
						if(ni.NetworkInterfaceType != NetworkInterfaceType.Wireless80211)
						{
							foreach (UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
							{
								Logger.Debug(String.Format("Ethernet      {0} ({1})", ip.Address, ip.Address.AddressFamily));
							}
						}
					}
				}

				// ".local" is appended to the host name, e.g. a machine named LAB01 advertises as
				// "LAB01.local".
				string hostMachine = Dns.GetHostName() + ".local";
				// The profile is registered with Advertise before Start is called, in that order.
				_serviceDiscovery.Advertise(new ServiceDiscovery.ServiceProfile("calralio._evteto._tcp.local", hostMachine, 50051));
				_serviceDiscovery.Start();

				Logger.Debug("Advertise service started!");
			});
        }

        //stop advertise service
        public void StopAdvertiseService()
        {
            // Acts only while IsAdvertise is set; exceptions from Stop are swallowed so they do
            // not disturb application exit.
            if (_serviceDiscovery != null && _serviceDiscovery.IsAdvertise)
            {
                try
                {
                    _serviceDiscovery.Stop();
                    Logger.Debug("Advertise service stopped!");
                }
                catch
                {
                    //ignore
                }
            }
        }

        /// <summary>
        /// The DisplayIPv4NetworkInterfaces method displays 
        /// all the IPv4 enabled network interfaces on the
        /// local computer.
        /// </summary>
        private static void DisplayIPv4NetworkInterfaces()
        {
            // Purely diagnostic: writes the IPv4 settings of each interface at debug level.
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            Logger.Debug(String.Format("IPv4 interface information for {0}.{1}",
                ipGlobalProperties.HostName, ipGlobalProperties.DomainName));
            Logger.Debug("");

            foreach (NetworkInterface adapter in nics)
            {
                if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                {
                    Logger.Debug(adapter.Description);
                    // Underlines the description with '=' of the same length, e.g. a 9-character
                    // description gets "=========".
                    Logger.Debug(String.Empty.PadLeft(adapter.Description.Length, '='));
                    IPv4InterfaceProperties ipProperties = adapter.GetIPProperties().GetIPv4Properties();
                    // GetIPv4Properties can return null for interfaces without IPv4 settings;
                    // those get a note and are skipped.
                    if (ipProperties == null)
                    {
                        Logger.Debug("No IPv4 information is available for this interface.");
                        Logger.Debug("");
                        continue;
                    }
                    Logger.Debug(String.Format("  Index ............................. : {0}", ipProperties.Index));
                    Logger.Debug(String.Format("  MTU ............................... : {0}", ipProperties.Mtu));
                    Logger.Debug(String.Format("  APIPA active....................... : {0}", ipProperties.IsAutomaticPrivateAddressingActive));
                    Logger.Debug(String.Format("  APIPA enabled...................... : {0}", ipProperties.IsAutomaticPrivateAddressingEnabled));
                    Logger.Debug(String.Format("  Forwarding enabled................. : {0}", ipProperties.IsForwardingEnabled));
                    Logger.Debug(String.Format("  Uses WINS ......................... : {0}", ipProperties.UsesWins));
                    Logger.Debug("");
                }
            }
        }
    }
}
