/*
 * Reports and drives the draft shield doors of an analytical balance. The constructor scans the
 * core context's additional-info dictionaries once for a boolean "HasTopDoor" flag. The
 * arrangement getter combines that flag with the device model name to report either a single
 * sliding door alone or one together with side paired sliding doors. Opening width is arbitrary,
 * and it is read and written as a percentage through the SICS command "M37".
 */
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical
{
	public class DraftShieldDoors : Sics.Balance.DraftShieldDoors, ISharedExtension
	{
		private readonly ICore _core;
		private readonly ISicsClient _sicsClient;
		private bool _hasTopDoor;

		public DraftShieldDoors(ICore core, ISicsClient sicsClient) : base(sicsClient)
		{
			if(core == null)
			{
				throw new System.ArgumentNullException(nameof(core));
			}

			_core = core;
			_sicsClient = sicsClient;

			var dict = core.Context.AdditionalInfoDictionaries.GetAdditionalInfoDictionaries();
			// A null or empty collection skips the scan and leaves the flag false.
			if(dict?.Count > 0)
			{
				foreach(var pair in dict)
				{
					pair.TryGetValue("HasTopDoor", out var hasTopDoor);
					// Any dictionary holding a boolean true sets the flag; false or non-boolean
					// values leave it as it is, so a later dictionary cannot clear it.
					if(hasTopDoor is bool && (bool)hasTopDoor)
					{
						_hasTopDoor = true;
					}
				}
			}
		}

		public override DraftShieldDoorArrangement DraftShieldDoorArrangement
		{
			get
			{
				// Both conditions are needed: an "XP" model without the flag, or the flag on
				// another model, gets the single door only.
				if(_core.Context.DsmDevice.ModelName.StartsWith("XP") && _hasTopDoor)
				{
					return DraftShieldDoorArrangement.SingleSliding
					       | DraftShieldDoorArrangement.SidePairedSliding;
				}
				return DraftShieldDoorArrangement.SingleSliding;
			}
		}

		public override OpeningWidthOptions OpeningWidthOptions
		{
			get
			{
				return OpeningWidthOptions.Arbitrary;
			}
		}

		public override Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken)
		{
			return new SingleIntReadCommand(_sicsClient, "M37").ExecuteAsync(cancellationToken);
		}

		public override Task SetOpeningWidthPercent(int percent, CancellationToken cancellationToken)
		{
			return new StatusCommand(_sicsClient, "M37")
				.AddArgument(percent)
				.ExecuteAsync(cancellationToken);
		}
	}
}
