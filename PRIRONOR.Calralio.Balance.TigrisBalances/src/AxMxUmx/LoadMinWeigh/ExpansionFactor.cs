/*
 * Expansion factor choices of one, two or three, each labelled by a display name that the Display
 * attribute looks up in the Text resources.
 */
using System.ComponentModel.DataAnnotations;
using PRIRONOR.Calralio.Balance.Properties;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh
{
	public enum ExpansionFactor
	{
		[Display(ResourceType = typeof(Text), Name = "OneSd")]
		OneS,
		[Display(ResourceType = typeof(Text), Name = "TwoSd")]
		TwoS,
		[Display(ResourceType = typeof(Text), Name = "ThreeSd")]
		ThreeS,
	}
}
