/*
 * Names one statistic and holds its index and data parameter as plain text.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
	public class JunoCounter
	{
		public StatisticsName Name { get; set; }
		public string Index { get; set; }
		public string DataParameter { get; set; }

	}
}
