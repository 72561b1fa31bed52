/*
 * Extends the Marco Polo balance state with Juno-only counters. UpdateState runs the base update
 * first. It then fills the extra properties from the extended counter list, the LFT key-press
 * count and the weighing profiles. A request the balance refuses with a syntax error sets its
 * value to null or, for the counter list, leaves the earlier values in place. AppendCounters
 * writes every non-null value into a formatted result.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Sics;
using PRIRONOR.Calralio.Sics.Balance;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno
{
	public class JunoBalanceState : MarcoPoloBalanceState
	{
		/// <summary>
		/// Casts the inherited statistics object; it must be the Juno BalanceStatistics, or every
		/// access throws InvalidCastException.
		/// </summary>
		private BalanceStatistics _junoStatistics => (BalanceStatistics)BalanceStatistics;

		public string TotalLoadSinceLastService { get; private set; }
		public string UnitsUsed { get; private set; }
		public string TotalNumberOfLftKeyPresses { get; private set; }
		public string TotalNumberOfActiveWeighingProfiles { get; private set; }
		public string TotalNumberOfUsersLoggedIn { get; private set; }
		public System.Collections.Generic.List<InterfaceUsageCounter> InterfaceUsageCounters { get; private set; }

		public JunoBalanceState(ICore core, IBalance balance, Calralio.Record.IRecordService recordService,
			IBalanceMaintenanceInfo balanceMaintenanceInfo, IBalanceModelDecomposer modelDecomposer, ITypeDataStore typeDataStore,
			ICompactBalance compactBalance, IBalanceStatistics balanceStatistics)
			: base(core, balance, recordService, balanceMaintenanceInfo, modelDecomposer, typeDataStore,
				compactBalance, balanceStatistics)
		{ }


		public override async Task UpdateState(CancellationToken cancellationToken)
		{
			await base.UpdateState(cancellationToken);
			var junoCounters = new System.Collections.Generic.List<JunoCounter>();
			try
			{
				// The cast matches the List that GetCountersAsync builds. InterfaceUsageCounters
				// is replaced only after the read succeeds. On SyntaxErrorException the loop sees
				// an empty list, and the earlier interface counters, or null on the first update,
				// remain.
				junoCounters = (System.Collections.Generic.List<JunoCounter>)await _junoStatistics.GetCountersAsync(cancellationToken);
				InterfaceUsageCounters = new System.Collections.Generic.List<InterfaceUsageCounter>();
			}
			catch (SyntaxErrorException)
			{

			}

			// Counters with any other statistic are ignored. A property whose counter is missing
			// keeps its earlier value.
			foreach (var junoCounter in junoCounters)
			{
				switch (junoCounter.Name)
				{
					case StatisticsName.TotalLoadWeighedSinceLastService:
						TotalLoadSinceLastService = junoCounter.DataParameter;
						break;


					case StatisticsName.UnitsUsed:
						var unitsused = new System.Collections.Generic.List<Unit>();
						// The value is an unsigned integer bit set of units. With no bits set, the
						// localized None text is shown; otherwise the display names are joined
						// with commas.
						unitsused.AddRange(Converter.UnitsFromBitset(uint.Parse(junoCounter.DataParameter)).ToList());
						UnitsUsed = Calralio.Balance.Properties.Text.None;
						if (unitsused.Count > 0)
							UnitsUsed = String.Join(", ", unitsused.Select(unit => new Style.Converter.EnumToDisplayAttributeConverter().Convert(unit,
								typeof (Unit), "Name", System.Globalization.CultureInfo.InvariantCulture)).ToArray());
						break;

					case StatisticsName.ConfigurationAndUsageOfInterfaces:
						// The value must hold exactly two space-separated parts, the device number
						// and then the days in use. For example, index 2 with value "3 120" gives
						// the ID text plus " 2", device 3 and "120" days. Values of any other
						// shape are skipped.
						var splitedData = junoCounter.DataParameter.Split(' ');

						if (splitedData.Length == 2)
							InterfaceUsageCounters.Add(new InterfaceUsageCounter()
							{
								PhysicalInterfaceID = Properties.MarcoPoloText.IdNumber + " " + junoCounter.Index ,
								LogicalDeviceID = (LogicalDevice)int.Parse(splitedData[0]),
								DaysInUse = splitedData[1]
							});
						break;

					case StatisticsName.TotalNumberOfActiveUsers:
						TotalNumberOfUsersLoggedIn = junoCounter.DataParameter;
						break;
				}
			}

			try
			{
				// GetTotalNumberOfLftKeyPressesAsync already retries with a second command; the
				// value is cleared only when that retry also raises SyntaxErrorException.
				var lftKeyPressed = await _junoStatistics.GetTotalNumberOfLftKeyPressesAsync(cancellationToken);
				TotalNumberOfLftKeyPresses = lftKeyPressed;
			}
			catch (SyntaxErrorException)
			{
				TotalNumberOfLftKeyPresses = null;
			}

			try
			{
				var profiles = await Balance.GetWeighingProfiles(cancellationToken, false);
				// Item2 holds one flag per profile, and only true flags are counted: true, false,
				// true gives "2".
				TotalNumberOfActiveWeighingProfiles = profiles.Item2.Count(profile => profile).ToString();
			}
			catch (SyntaxErrorException)
			{
				TotalNumberOfActiveWeighingProfiles = null;
			}
		}

		protected override void AppendCounters(FormattedResult formattedResult)
		{
			formattedResult.AppendTitle(new Title {Key = "Balance:Counters" });
			// Each entry is written only when its value is non-null, so a value the balance did
			// not report leaves no row.
			if (TotalNumberOfKeyPresses != null)
				formattedResult.AppendParameter(new Parameter { Key = "Balance:TotalKeyPresses", Value = TotalNumberOfKeyPresses });
			if (TotalNumberOfBuiltInWeightMovements != null)
				formattedResult.AppendParameter(new Parameter { Key = "Balance:TotalWeightMovements", Value = TotalNumberOfBuiltInWeightMovements });
			if (OperatingHoursSinceLastService != null)
				formattedResult.AppendParameter(new Parameter { Key = "Balance:OperatingHoursSinceService", Value = OperatingHoursSinceLastService });
			if (TotalLoadWeighed != null)
				formattedResult.AppendParameter(new Parameter { Key = "Balance:TotalLoadWeighed", Value = TotalLoadWeighed });
			if (TotalLoadSinceLastService != null)
				formattedResult.AppendParameter(new Parameter { Key = "MarcoPolo:TotalLoadSinceLastService", Value = TotalLoadSinceLastService });
			if (TotalNumberOfWeighings != null)
				formattedResult.AppendParameter(new Parameter { Key = "Balance:TotalNumberOfWeighings", Value = TotalNumberOfWeighings });
			if (UnitsUsed != null)
				formattedResult.AppendParameter(new Parameter { Key = "MarcoPolo:UnitsUsedForWeighing", Value = UnitsUsed });
			// With Days 3 and Hours 5 this reads "3 d : 5 h"; only the power-up time also shows
			// minutes and seconds.
			if (OperatingHours != null)
				formattedResult.AppendParameter(new Parameter
				{
					Key = "Balance:OperatingHours",
					Value = $"{OperatingHours.Days} d : {OperatingHours.Hours} h"
				});
			if (BacklightOperatingHours != null)
				formattedResult.AppendParameter(new Parameter
				{
					Key = "Balance:BacklightOperatingHours",
					Value = $"{BacklightOperatingHours.Days} d : {BacklightOperatingHours.Hours} h"
				});
			if (PowerUpTime != null)
				formattedResult.AppendParameter(new Parameter
				{
					Key = "Balance:PowerUpTime",
					Value =
						$"{PowerUpTime.Days} d : {PowerUpTime.Hours} h : {PowerUpTime.Minutes} m : {PowerUpTime.Seconds} s"
				});
			if (TotalNumberOfLftKeyPresses != null)
				formattedResult.AppendParameter(new Parameter { Key = "MarcoPolo:LftKeyPressed", Value = TotalNumberOfLftKeyPresses });
			if (TotalNumberOfActiveWeighingProfiles != null)
				formattedResult.AppendParameter(new Parameter { Key = "MarcoPolo:NumberOfActiveWeighingProfiles", Value = TotalNumberOfActiveWeighingProfiles });
			if (TotalNumberOfUsersLoggedIn != null)
				formattedResult.AppendParameter(new Parameter { Key = "MarcoPolo:NumberOfDifferentUsersLoggedIn", Value = TotalNumberOfUsersLoggedIn });
			// The interface section appears once a counter list has been read, even an empty one.
			// For an empty list a single NoInterfaceUsed row with an empty value is written.
			if (InterfaceUsageCounters != null)
			{
				formattedResult.AppendTitle(new Title { Key = "MarcoPolo:InterfaceUsageCounters" });
				if (InterfaceUsageCounters.Any())
				{
					foreach (var interfaceUsageCounter in InterfaceUsageCounters)
						formattedResult.AppendParameter(new Parameter
						{
							Key = interfaceUsageCounter.PhysicalInterfaceID,
							Value = interfaceUsageCounter.DaysInUse
						});
				}
				else
					formattedResult.AppendParameter(new Parameter {Key = "MarcoPolo:NoInterfaceUsed", Value = "" });
			}
		}
	}
}
