using System;
using System.Windows;

namespace PRIRONOR.Calralio.Shell
{
	/// <summary>
	/// WPF application.
	/// </summary>
	public partial class App
	{
		private readonly Bootstrapper _bootstrapper = new Bootstrapper();

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			try
			{
				// Run logs the failure where it can and rethrows it, so any startup error ends up
				// here.
				_bootstrapper.Run();
			}
			catch (Exception)
			{
				// Application logging can only work after full app initialization.
				// Therefore an error at a very early stage will only be guaranteed catched and logged.
				MessageBox.Show("Lars III cannot be started due to an initialization error, see the log file for further information.\r\nPath:\r\nC:\\Users\\user\\AppData\\Roaming\\ExampleVendor\\LARS III\\Logs\r\n(but with the corresponding active directory name) ", "Initialization error");

				Current.Shutdown();
			}
		}

		/// <summary>
		/// Stopping the advertising here keeps announcing only while the shell is running.
		/// </summary>
		protected override void OnExit(ExitEventArgs e)
		{
			base.OnExit(e);
			
			//stop advertise service
			_bootstrapper.StopAdvertiseService();
		}
	}
}
