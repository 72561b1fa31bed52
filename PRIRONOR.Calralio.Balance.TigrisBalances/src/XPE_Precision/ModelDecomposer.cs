/*
 * Maps XPE Precision balance model names to bridge and terminal model names.
 */
using System;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
namespace PRIRONOR.Calralio.Balance.TigrisBalances.XPE_Precision
{
	public class ModelDecomposer : TigrisBalances.ModelDecomposer
	{
		public ModelDecomposer(ICore core) : base(core) {}

		public override string GetBridgeModelByBalanceModel(string systemModel)
		{
			systemModel = PreTranslateSystemModel(systemModel);
			// The first two characters are replaced with "X". For example, a pre-translated
			// "ABC123" becomes "XC123".
			return "X" + systemModel.Substring(2);
		}

		public override string GetTerminalModelByBalanceModel(string systemModel)
		{
			if (string.IsNullOrEmpty(systemModel))
			{
				throw new ArgumentNullException();
			}

			// Only names longer than three characters that start with "X" are accepted. Every
			// accepted name maps to the same terminal model.
			if (systemModel.Length <= 3 || !systemModel.StartsWith("X"))
			{
				throw new ArgumentException("Unknown model " + systemModel);
			}

			return "PEPT";
		}
	}
}
