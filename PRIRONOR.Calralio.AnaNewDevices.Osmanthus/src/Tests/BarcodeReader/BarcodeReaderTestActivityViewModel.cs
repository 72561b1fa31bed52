using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BarcodeReader
{
	/// <summary>
	/// Represents the view model for <see cref="BarcodeReaderTestActivity"/>.
	/// </summary>
	public class BarcodeReaderTestActivityViewModel : ExecutorBaseActivityViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BarcodeReaderTestActivityViewModel"/> class.
		/// </summary>
		/// <param name="activity">The Activity the ViewModel is based on.</param>
		/// <param name="core">The core api.</param>
		public BarcodeReaderTestActivityViewModel(BarcodeReaderTestActivity activity, ICore core) :
			base(activity, core)
		{
		}
	}
}
