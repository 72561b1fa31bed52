/*
 * Pairs a physical interface and its logical device with its days in use, stored as text.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
	public class InterfaceUsageCounter
	{
		public string PhysicalInterfaceID { get; set; }
		public LogicalDevice LogicalDeviceID { get; set; }
		public string DaysInUse { get; set; }
	}
}
