/*
 * Base class for draft-shield door control that reads and writes a single door status code over
 * the SICS client with the WS command. The door layout and opening-width handling are left to
 * subclasses. GetState turns the status code into a per-door state, Open picks the code to send
 * from the door and the layout, and Close sends code 0.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;

namespace PRIRONOR.Calralio.Sics.Balance
{
	public abstract class DraftShieldDoors : IDraftShieldDoors
	{
		private readonly ISicsClient _sicsClient;

		public abstract DraftShieldDoorArrangement DraftShieldDoorArrangement { get; }

		public abstract OpeningWidthOptions OpeningWidthOptions { get; }

		public abstract Task<int> GetOpeningWidthPercent(CancellationToken cancellationToken);

		public abstract Task SetOpeningWidthPercent(int percent, CancellationToken cancellationToken);

		protected DraftShieldDoors(ISicsClient sicsClient)
		{
			if (sicsClient == null)
			{
				throw new ArgumentNullException("sicsClient");
			}
			_sicsClient = sicsClient;
		}

		/// <summary>
		/// Status codes mean 0 all closed, 1 left open, 2 right, 3 back, 4 right and left, 5 all, 6
		/// left and back, 7 right and back, 8 error and 9 intermediate, and any other value throws.
		/// A door counts as Open only if it is in the open set. So asking for Both returns Open
		/// only for status 5 and returns Closed for status 4.
		/// </summary>
		public async Task<DraftShieldDoorsState> GetState(DraftShieldDoor door, CancellationToken cancellationToken)
		{
			int status = await new SingleIntReadCommand(_sicsClient, "WS").ExecuteAsync(cancellationToken, true);
			switch (status)
			{
				case 0:
				{
					return DraftShieldDoorsState.Closed;
				}
				case 1:
				{
					if (door != DraftShieldDoor.Left)
					{
						return DraftShieldDoorsState.Closed;
					}
					return DraftShieldDoorsState.Open;
				}
				case 2:
				{
					if (door != DraftShieldDoor.Right)
					{
						return DraftShieldDoorsState.Closed;
					}
					return DraftShieldDoorsState.Open;
				}
				case 3:
				{
					if (door != DraftShieldDoor.Back)
					{
						return DraftShieldDoorsState.Closed;
					}
					return DraftShieldDoorsState.Open;
				}
				case 4:
				{
					if (door == DraftShieldDoor.Right || door == DraftShieldDoor.Left)
					{
						return DraftShieldDoorsState.Open;
					}
					return DraftShieldDoorsState.Closed;
				}
				case 5:
				{
					return DraftShieldDoorsState.Open;
				}
				case 6:
				{
					if (door == DraftShieldDoor.Left || door == DraftShieldDoor.Back)
					{
						return DraftShieldDoorsState.Open;
					}
					return DraftShieldDoorsState.Closed;
				}
				case 7:
				{
					if (door == DraftShieldDoor.Right || door == DraftShieldDoor.Back)
					{
						return DraftShieldDoorsState.Open;
					}
					return DraftShieldDoorsState.Closed;
				}
				case 8:
				{
					return DraftShieldDoorsState.Error;
				}
				case 9:
				{
					return DraftShieldDoorsState.Intermediate;
				}
			}
			throw new ArgumentOutOfRangeException("status", status, null);
		}

		public async Task Open(DraftShieldDoor door, CancellationToken cancellationToken)
		{
			// Both on a three-door layout sends 5, and Both on a single-door layout sends 4. Both
			// on any other layout falls through and sends 1, the same code as Left.
			if (door == DraftShieldDoor.Both && DraftShieldDoorArrangement == DraftShieldDoorArrangement.ThreeDoor)
			{
				await new StatusCommand(_sicsClient, "WS").AddArgument(5).ExecuteAsync(cancellationToken, true, false);
			}
			else if (door != DraftShieldDoor.Both || DraftShieldDoorArrangement != DraftShieldDoorArrangement.SingleDoor)
			{
				int doorId = 0;
				switch (door)
				{
					case DraftShieldDoor.Both:
					{
						doorId = 1;
						break;
					}
					case DraftShieldDoor.Right:
					{
						doorId = 2;
						break;
					}
					case DraftShieldDoor.Left:
					{
						doorId = 1;
						break;
					}
					case DraftShieldDoor.Back:
					{
						doorId = 3;
						break;
					}
					default:
					{
						throw new ArgumentOutOfRangeException("door", door, null);
					}
				}
				await new StatusCommand(_sicsClient, "WS").AddArgument(doorId).ExecuteAsync(cancellationToken, true, false);
			}
			else
			{
				await new StatusCommand(_sicsClient, "WS").AddArgument(4).ExecuteAsync(cancellationToken, true, false);
			}
		}

		/// <summary>
		/// The door argument does not affect the command: code 0 is sent for every door, and
		/// GetState reads that code as all closed.
		/// </summary>
		public Task Close(DraftShieldDoor door, CancellationToken cancellationToken)
		{
			return (new StatusCommand(_sicsClient, "WS")).AddArgument(0).ExecuteAsync(cancellationToken, true, false);
		}

		public bool CanOpenDoorsIndividually
		{
			get
			{
				// False only for the middle-door layout.
				return DraftShieldDoorArrangement != DraftShieldDoorArrangement.MiddleDoor;
			}
		}
	}
}
