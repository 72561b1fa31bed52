/*
 * Specializes the base alibi memory by passing the fixed character 'G' to the base constructor.
 */
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical
{
	public class AlibiMemory : DaVinci.AlibiMemory
	{
		public AlibiMemory(ISicsClient sicsClient, IModularBalance balance)
			: base(sicsClient, balance, 'G')
		{
			
		}
		
	}
}
