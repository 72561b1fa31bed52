#region

using PRIRONOR.Calralio.Balance.Specification;
using PRIRONOR.Calralio.Balance.Weighing;

#endregion

namespace PRIRONOR.Calralio.Balance.TigrisBalances
{
	/// <summary>
	/// Combines the modular and plain decomposers so callers can resolve bridge and terminal models
	/// through one service.
	/// </summary>
	public interface IModularBalanceModelDecomposer : Calralio.Balance.IModularBalanceModelDecomposer, IBalanceModelDecomposer
	{
		/// <summary>
		/// Gets the bridge model name by balance model.
		/// </summary>
		string GetBridgeModelByBalanceModelWildCard(string systemModel, int wildType = 0);

		/// <summary>
		///     Determines whether the Terminal model belongs with given deviceModelName
		/// </summary>
		/// <returns>
		///     <c>true</c> if the terminal model belongs with device model; otherwise, <c>false</c>.
		/// </returns>
		bool IsTerminalModelOk(string terminalModel, string deviceModelName);
	}
}
