/*
 * One weight reading with its load range, stability flag and display unit.
 */
namespace PRIRONOR.Calralio.Balance.Weighing
{
	public interface IWeightSample
	{
		Weight Reading { get; }
		LoadRange LoadRange { get; }
		bool IsStable { get; }
		Unit DisplayUnit { get; }
	}
}
