/*
 * Reads the balance's adjustment history into an observable collection by running two list-read
 * commands over the shared SICS client and parsing each returned record. ReadHistoryAsync clears
 * the collection first. Records from the first list then arrive through ProcessNewServiceItem and
 * those from the second through ProcessNewUserItem, and both tag a mode and forward to
 * ProcessNewItem. ProcessNewItem checks that a record has 22 fields, decodes its numeric codes
 * into enum values, parses the timestamp, temperatures, weight and setting fields, and appends one
 * AdjustmentHistoryItem. Items keep arrival order, with every item from the first list ahead of
 * any from the second.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance;
using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Sics.Balance
{
	public class AdjustmentHistoryProvider : IAdjustmentHistoryProvider
	{
		protected readonly ISicsClient _sicsClient;

		/// <summary>
		/// Created once in the constructor and afterwards only cleared and refilled, so anything
		/// bound to HistoryItems keeps seeing the same instance across reads.
		/// </summary>
		private readonly ObservableCollection<IHistoryItem> _historyItems;

		public ObservableCollection<IHistoryItem> HistoryItems
		{
			get
			{
				return this._historyItems;
			}
		}

		public AdjustmentHistoryProvider(ISicsClient sicsClient)
		{
			this._sicsClient = sicsClient;
			this._historyItems = new ObservableCollection<IHistoryItem>();
		}

		/// <summary>
		/// Service and user entries share one parser, and only the Mode value set on the item
		/// differs.
		/// </summary>
		protected void ProcessNewServiceItem(IReadOnlyList<string> data)
		{
			this.ProcessNewItem(data, AdjustmentMode.Service);
		}

		protected void ProcessNewUserItem(IReadOnlyList<string> data)
		{
			this.ProcessNewItem(data, AdjustmentMode.User);
		}

		/// <summary>
		/// Field 1 picks a group and field 2 a subcode within it, and field 3 picks the trigger.
		/// Fields 4 to 9 hold year, month, day, hour, minute and second, fields 10 to 17 hold
		/// measurements and settings, field 20 holds the technician name and field 21 the
		/// inclination state. Any unknown code throws ResponseParsingException, and a non-numeric
		/// field makes int.Parse throw, so a bad record adds nothing.
		/// </summary>
		protected virtual void ProcessNewItem(IReadOnlyList<string> data, AdjustmentMode mode)
		{
			// A record made of nothing but "A" is skipped without adding an item, and every other
			// record whose length is not 22 is rejected below.
			if (data.Count == 1 && data[0] == "A")
			{
				return;
			}
			if (data.Count != 22)
			{
				throw new ResponseParsingException();
			}
			AdjustmentHistoryItem adjustmentHistoryItem = new AdjustmentHistoryItem()
			{
				Mode = mode
			};
			// Group and subcode combine into the type. For example, data[1] = "1" with data[2] =
			// "3" gives CheckPoint3, while group "4" or "8" with any subcode other than 1 throws.
			// Gaps such as subcodes 5 and 6 in groups 5 and 7 are also rejected.
			int code = int.Parse(data[1]);
			switch (code)
			{
				case 0:
				{
					code = int.Parse(data[2]);
					switch (code)
					{
						case 1:
						{
							adjustmentHistoryItem.Type = AdjustmentType.Internal;
							break;
						}
						case 2:
						{
							adjustmentHistoryItem.Type = AdjustmentType.ExternalWithoutWeights;
							break;
						}
						case 3:
						{
							adjustmentHistoryItem.Type = AdjustmentType.ExternalWithWeights;
							break;
						}
						default:
						{
							throw new ResponseParsingException();
						}
					}
					break;
				}
				case 1:
				{
					code = int.Parse(data[2]);
					switch (code)
					{
						case 1:
						{
							adjustmentHistoryItem.Type = AdjustmentType.Linearisation;
							break;
						}
						case 2:
						{
							adjustmentHistoryItem.Type = AdjustmentType.CheckPoint2;
							break;
						}
						case 3:
						{
							adjustmentHistoryItem.Type = AdjustmentType.CheckPoint3;
							break;
						}
						case 4:
						{
							adjustmentHistoryItem.Type = AdjustmentType.CheckPoint4;
							break;
						}
						case 5:
						{
							adjustmentHistoryItem.Type = AdjustmentType.CheckPoint5;
							break;
						}
						case 6:
						{
							adjustmentHistoryItem.Type = AdjustmentType.CheckPoint6;
							break;
						}
						case 7:
						{
							adjustmentHistoryItem.Type = AdjustmentType.CheckPoint7;
							break;
						}
						default:
						{
							throw new ResponseParsingException();
						}
					}
					break;
				}
				case 2:
				{
					code = int.Parse(data[2]);
					switch (code)
					{
						case 1:
						{
							adjustmentHistoryItem.Type = AdjustmentType.SellingLimitFullLoad;
							break;
						}
						case 2:
						{
							adjustmentHistoryItem.Type = AdjustmentType.Nonlinearity;
							break;
						}
						case 3:
						{
							adjustmentHistoryItem.Type = AdjustmentType.PeakHoldValue;
							break;
						}
						default:
						{
							throw new ResponseParsingException();
						}
					}
					break;
				}
				case 3:
				{
					code = int.Parse(data[2]);
					switch (code)
					{
						case 1:
						{
							adjustmentHistoryItem.Type = AdjustmentType.HighLowLimits;
							break;
						}
						case 2:
						{
							adjustmentHistoryItem.Type = AdjustmentType.SquareRoot;
							break;
						}
						case 3:
						{
							adjustmentHistoryItem.Type = AdjustmentType.RepeatabilityTest;
							break;
						}
						case 4:
						{
							adjustmentHistoryItem.Type = AdjustmentType.VerifyWarmup;
							break;
						}
						case 5:
						{
							adjustmentHistoryItem.Type = AdjustmentType.VerifyStabilityDetection;
							break;
						}
						default:
						{
							throw new ResponseParsingException();
						}
					}
					break;
				}
				case 4:
				{
					code = int.Parse(data[2]);
					if (code != 1)
					{
						throw new ResponseParsingException();
					}
					adjustmentHistoryItem.Type = AdjustmentType.SensitivityOffsetAdjustment;
					break;
				}
				case 5:
				{
					code = int.Parse(data[2]);
					switch (code)
					{
						case 1:
						{
							adjustmentHistoryItem.Type = AdjustmentType.StabilityDetection;
							break;
						}
						case 2:
						{
							adjustmentHistoryItem.Type = AdjustmentType.RapidWeighingEnviromental;
							break;
						}
						case 3:
						{
							adjustmentHistoryItem.Type = AdjustmentType.StrictWeighingEnviromental;
							break;
						}
						case 4:
						{
							adjustmentHistoryItem.Type = AdjustmentType.TemperatureCharacteristic;
							break;
						}
						case 7:
						{
							adjustmentHistoryItem.Type = AdjustmentType.AdjustmentWeightCheck;
							break;
						}
						case 8:
						{
							adjustmentHistoryItem.Type = AdjustmentType.ZeroingRange;
							break;
						}
						case 9:
						{
							adjustmentHistoryItem.Type = AdjustmentType.MonotonousTemperatureChange;
							break;
						}
						default:
						{
							throw new ResponseParsingException();
						}
					}
					break;
				}
				case 6:
				{
					code = int.Parse(data[2]);
					switch (code)
					{
						case 1:
						{
							adjustmentHistoryItem.Type = AdjustmentType.AutoZeroOn;
							break;
						}
						case 2:
						{
							adjustmentHistoryItem.Type = AdjustmentType.AutoZeroOff;
							break;
						}
						case 3:
						{
							adjustmentHistoryItem.Type = AdjustmentType.InterventionLimit;
							break;
						}
						default:
						{
							throw new ResponseParsingException();
						}
					}
					break;
				}
				case 7:
				{
					code = int.Parse(data[2]);
					switch (code)
					{
						case 1:
						{
							adjustmentHistoryItem.Type = AdjustmentType.SettingAccuracy;
							break;
						}
						case 2:
						{
							adjustmentHistoryItem.Type = AdjustmentType.SwitchingToTraceableService;
							break;
						}
						case 3:
						{
							adjustmentHistoryItem.Type = AdjustmentType.SwitchingToUntraceableService;
							break;
						}
						case 4:
						{
							adjustmentHistoryItem.Type = AdjustmentType.UserSettingChanged;
							break;
						}
						case 7:
						{
							adjustmentHistoryItem.Type = AdjustmentType.ResetToFactoryDefaultSettings;
							break;
						}
						default:
						{
							throw new ResponseParsingException();
						}
					}
					break;
				}
				case 8:
				{
					code = int.Parse(data[2]);
					if (code != 1)
					{
						throw new ResponseParsingException();
					}
					adjustmentHistoryItem.Type = AdjustmentType.InclinationStateChange;
					break;
				}
				default:
				{
					throw new ResponseParsingException();
				}
			}
			// Only trigger codes 0 to 5 are accepted, and any other value throws.
			code = int.Parse(data[3]);
			switch (code)
			{
				case 0:
				{
					adjustmentHistoryItem.Trigger = AdjustmentTrigger.NotAffected;
					break;
				}
				case 1:
				{
					adjustmentHistoryItem.Trigger = AdjustmentTrigger.OnOff;
					break;
				}
				case 2:
				{
					adjustmentHistoryItem.Trigger = AdjustmentTrigger.TemperatureWarmup;
					break;
				}
				case 3:
				{
					adjustmentHistoryItem.Trigger = AdjustmentTrigger.Temporary;
					break;
				}
				case 4:
				{
					adjustmentHistoryItem.Trigger = AdjustmentTrigger.HoursTimerExpired;
					break;
				}
				case 5:
				{
					adjustmentHistoryItem.Trigger = AdjustmentTrigger.AdjustmentWeightCheck;
					break;
				}
				default:
				{
					throw new ResponseParsingException();
				}
			}
			// An impossible combination such as month 13 or hour 24 makes the DateTime constructor
			// throw ArgumentOutOfRangeException, so the record is dropped.
			adjustmentHistoryItem.Timestamp = new DateTime(int.Parse(data[4]), int.Parse(data[5]), int.Parse(data[6]), int.Parse(data[7]), int.Parse(data[8]), int.Parse(data[9]));
			// Numbers are parsed with the invariant culture, so the decimal point in the response
			// is read the same way whatever the PC's locale is.
			adjustmentHistoryItem.TemperatureOne = double.Parse(data[10], CultureInfo.InvariantCulture);
			adjustmentHistoryItem.TemperatureTwo = double.Parse(data[11], CultureInfo.InvariantCulture);
			// Milligrams are the unit handed to Weight.FromString for this field.
			adjustmentHistoryItem.ReferenceWeight = Weight.FromString(data[12], Unit.Milligram, CultureInfo.InvariantCulture);
			adjustmentHistoryItem.Deviation = decimal.Parse(data[13], CultureInfo.InvariantCulture);
			adjustmentHistoryItem.WeighingMode = Converter.WeighingModeFromId(int.Parse(data[14]));
			adjustmentHistoryItem.EnvironmentMode = Converter.EnvironmentalConditionFromId(int.Parse(data[15]));
			adjustmentHistoryItem.ValueRelease = Converter.WeighingValueReleaseFromId(int.Parse(data[16]));
			adjustmentHistoryItem.AutoZero = Converter.AutoZeroStateFromId(int.Parse(data[17]));
			adjustmentHistoryItem.ServiceTechnicianName = data[20];
			// Inclination codes 0 to 3 map to the four states, and any other value throws before
			// the item is added.
			code = int.Parse(data[21]);
			switch (code)
			{
				case 0:
				{
					adjustmentHistoryItem.InclinationState = InclinationState.InWorkingRange;
					break;
				}
				case 1:
				{
					adjustmentHistoryItem.InclinationState = InclinationState.NearOutOfWorkingRange;
					break;
				}
				case 2:
				{
					adjustmentHistoryItem.InclinationState = InclinationState.OutsideOfWorkingRange;
					break;
				}
				case 3:
				{
					adjustmentHistoryItem.InclinationState = InclinationState.InLevelingRange;
					break;
				}
				default:
				{
					throw new ResponseParsingException();
				}
			}
			// The item is added only after every field has parsed, so the collection never holds a
			// half-filled item.
			this._historyItems.Add(adjustmentHistoryItem);
		}

		/// <summary>
		/// The collection is cleared before reading, so a failure in either command leaves only the
		/// items read up to that point. The second list is requested only after the first command
		/// has completed.
		/// </summary>
		public virtual async Task ReadHistoryAsync(CancellationToken cancellationToken)
		{
			this._historyItems.Clear();
			await (new ListReadCommand(this._sicsClient, new ListReadCommand.ProcessNewItemDelegate(this.ProcessNewServiceItem), "XM0029")).ExecuteAsync(cancellationToken, true, false);
			await (new ListReadCommand(this._sicsClient, new ListReadCommand.ProcessNewItemDelegate(this.ProcessNewUserItem), "XM0030")).ExecuteAsync(cancellationToken, true, false);
		}
	}
}
