/*
 * Derives component model codes from a balance system model string. The bridge model replaces the
 * first two characters with "X", keeps the digits that follow, and inserts "T" or "B" after them
 * depending on the second character. The terminal model maps the second character to a fixed
 * terminal code. Approval is decided by the suffix alone.
 */
using System;

namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical
{
	public class ModelDecomposer : ModelDecomposerBase, ISharedExtension
	{
		public ModelDecomposer(ICore core) : base(core)
		{
		}

		public override string GetBridgeModelByBalanceModel(string systemModel)
		{
			systemModel = PreTranslateSystemModel(systemModel);
			// Example "XP205DR": model is "X205DR", the scan starts at index 2 and stops at 'D'
			// (index 4), giving "X205" plus "DR", and 'P' makes it "X205TDR". The character at
			// index 1 is always kept, whether or not it is a digit.
			string model = "X" + systemModel.Substring(2);
			int capacityStartIndex = 2;
			while( capacityStartIndex < model.Length && Char.IsDigit(model[capacityStartIndex]))
			{
				capacityStartIndex ++;		
			}
			string bridgeModel = model.Substring(0, capacityStartIndex);
			string remainingModel = model.Substring(capacityStartIndex);
			
			// NOTE: DEV-9099
			return systemModel.Substring(1, 1) == "P" ? $"{bridgeModel}T{remainingModel}" : $"{bridgeModel}B{remainingModel}";
		}
		
		public override string GetTerminalModelByBalanceModel(string systemModel)
		{
			if(string.IsNullOrEmpty(systemModel))
			{
				throw new ArgumentNullException();
			}

			if(systemModel.Length > 3 && systemModel.StartsWith("X"))
			{
				// A "3DUE" or "16DUE" model with 'P' second gets "PRPT"; with 'S' second it falls
				// through to the switch and gets "SRAT".
				if(systemModel.Contains("3DUE") || systemModel.Contains("16DUE"))
				{
					if(systemModel.Substring(1, 1) == "P")
					{
						return "PRPT";
					}
				}
				switch(systemModel.Substring(1, 1))
				{
					case "S":
						return "SRAT";
					case "P":
						return "PRAT";
					default:
						throw new ArgumentException("Unknown model " + systemModel);
				}
			}

			throw new ArgumentException("Unknown model " + systemModel);
		}

		public override bool IsApprovedModel(string systemModel)
		{
			if(string.IsNullOrEmpty(systemModel))
			{
				throw new ArgumentNullException();
			}

			// Only these three suffixes count; for example, "/AC" passes but "/C" does not.
			return systemModel.EndsWith("/A") || systemModel.EndsWith("/M") || systemModel.EndsWith("/AC");
		}
	}
}
