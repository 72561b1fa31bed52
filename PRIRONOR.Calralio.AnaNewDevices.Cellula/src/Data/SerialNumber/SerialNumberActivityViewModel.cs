/*
 * Cellula serial-number view model; it passes its activity to the shared base view model and adds
 * nothing else.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SerialNumber;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.SerialNumber
{
	public class SerialNumberActivityViewModel : SerialNumberBaseActivityViewModel
	{
		public SerialNumberActivityViewModel(SerialNumberActivity activity) : base(activity)
		{

		}
	}
}
