/*
 * Derives model names from a system model. The bridge name is rebuilt from the pre-translated
 * model, while the terminal name is fixed once the input passes validation.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.XPE_Analytical
{
	public class ModelDecomposer : TigrisBalances.ModelDecomposer
	{
		public ModelDecomposer(ICore core) : base(core)
		{
		}

	    public override string GetBridgeModelByBalanceModel(string systemModel)
		{
			systemModel = PreTranslateSystemModel(systemModel);
			// Example: "AB12C" becomes "X12C". The digit scan starts at index 2 and stops at 'C',
			// giving model "X12" and capacity "C", so the result is "X12BC".
			var balanceModel = "X" + systemModel.Substring(2);

			int digitPosition = 2;
			while (digitPosition < balanceModel.Length && char.IsDigit(balanceModel[digitPosition]))
			{
				++digitPosition;
			}

			string model = balanceModel.Substring(0, digitPosition);
			string capacity = balanceModel.Substring(digitPosition);

			// Tests the second character of the pre-translated model, not of balanceModel.
			if (systemModel.Substring(1, 1) == "P")
			{
				return model + "T" + capacity;
			}
			else
			{
				return model + "B" + capacity;
			}
		}

		public override string GetTerminalModelByBalanceModel(string systemModel)
		{
			if (string.IsNullOrEmpty(systemModel))
			{
				throw new System.ArgumentNullException();
			}
			if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
			{
				throw new System.ArgumentException("Unknown model " + systemModel);
			}

			return "PEAT";
		}
	}
}
