using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.Sics.Balance
{
	/// <summary>
	/// The Xp1700
	/// </summary>
	public class Xp1700Command : Calralio.Balance.IXp1700Command, ISharedExtension
	{
		/// <summary>
		/// Information about this instance of Sics client.
		/// </summary>
		private readonly ISicsClient _sicsClient;

		private int _block7Setting;
		/// <summary>
		/// _block7Setting;
		/// </summary>
		public int Block7Setting => _block7Setting;

		/// <summary>
		/// Xp1700Command
		/// </summary>
		/// <param name="sicsClient"></param>
		public Xp1700Command(ISicsClient sicsClient)
		{
			if (sicsClient == null)
				throw new ArgumentNullException(nameof(sicsClient));
			_sicsClient = sicsClient;
		}

		/// <summary>
		/// Obtains the value of block 7 from the settings from the instrument
		/// </summary>
		public async Task<int> GetXp1700Setting(CancellationToken cancellationToken)
		{
			// Send XP1700/7 command s(ee Red Book for details)
			var xp = new SingleReadCommand<int>(_sicsClient, OnXp1700Response, "XP1700", null);
			// Argument 7 restricts the query to block 7.
			xp.AddArgument(7);
			var block7 = await xp.ExecuteAsync(cancellationToken);

			// The returned value is not block 7 itself: 3 maps to 5, and any other value maps to
			// 3.
			return block7 == 3 ? 5 : 3; // toggle settings
		}

		/// <summary>
		/// Processes the Xp1700 response from the instrument
		/// </summary>
		private int OnXp1700Response(IReadOnlyList<string> data)
		{
			// Exactly three tokens are expected, and the block value is token 2.
			if (data.Count != 3)
			{
				throw new ResponseParsingException();
			}

			return int.Parse(data[2]);
		}

		/// <summary>
		/// Obtains the value of block 7 from the settings from the instrument
		/// </summary>
		public async Task GetXp1700SettingBlock7(CancellationToken cancellationToken)
		{
			// No block argument is given, so all blocks are returned, one line per item. That is
			// why the timeout is raised to 100 s.
			var xp = (SicsCommand)new ListReadCommand(_sicsClient, OnXp1700ResponseAll, "XP1700", null);
			xp.TimeoutMs = 100000;
			await xp.ExecuteAsync(cancellationToken);
		}

		/// <summary>
		/// For the All query, Xp17xx returns num_lines as the count of the block items queried,
		/// evidence suggests that it might also return 2 instead of 1 lines for items other
		/// than block 7
		/// </summary>
		private void OnXp1700ResponseAll(IReadOnlyList<string> data)
		{
			// Single-token lines carry no block data and are skipped.
			if (data.Count == 1)
				return;

			if (data.Count != 3)
			{
				throw new ResponseParsingException();
			}

			string index = data[1];
			// Only block 7 is kept, and the value is in token 2. Block7Setting stays 0 if no block
			// 7 line arrives.
			if (index == "7")
			{
				_block7Setting = int.Parse(data[2]);
			}
		}
	}
}
