/*
 * Declares LoadDataState, whose Initialized member is 0 and its default value.
 */
namespace PRIRONOR.Calralio.Balance.MarcoPolo.Workflow
{
	enum LoadDataState
	{
		Initialized,

		CellDataLoaded,

		TypeDataLoaded,

		ConfigurationLoaded
	}
}
