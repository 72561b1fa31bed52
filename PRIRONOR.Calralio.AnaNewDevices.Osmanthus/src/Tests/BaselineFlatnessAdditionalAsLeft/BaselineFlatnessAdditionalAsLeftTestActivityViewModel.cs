using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Executor;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Tests.BaselineFlatnessAdditionalAsLeft
{
	/// <summary>
	/// Represents the view model for <see cref="BaselineFlatnessAdditionalAsLeftTestActivity"/>.
	/// </summary>
	public class BaselineFlatnessAdditionalAsLeftTestActivityViewModel : ExecutorBaseActivityViewModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaselineFlatnessAdditionalAsLeftTestActivityViewModel"/> class.
		/// </summary>
		/// <param name="activity">The Activity the ViewModel is based on.</param>
		/// <param name="core">The core api.</param>
		public BaselineFlatnessAdditionalAsLeftTestActivityViewModel(BaselineFlatnessAdditionalAsLeftTestActivity activity, ICore core) :
			base(activity, core)
		{
		}
	}
}
