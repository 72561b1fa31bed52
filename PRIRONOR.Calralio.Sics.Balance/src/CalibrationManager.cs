/*
 * Keeps an observable mirror of the calibrations stored on a balance and sends save and delete
 * commands through a SICS client. LoadCalibrations runs an XM1073 list read whose callback,
 * ProcessCalibrationItem, gets one record's fields at a time. Each record either updates the
 * Calibration with the same id in place or adds a new one. After the read, entries whose ids were
 * not reported are removed. The list of seen ids is shared between the load, the callback and that
 * removal pass. Saving and deleting only build and run StatusCommand argument lists; neither
 * changes the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Calibration;

namespace PRIRONOR.Calralio.Sics.Balance
{
	public class CalibrationManager: ICalibrationManager, ISharedExtension
	{
		//
		// Members
		//

		#region Private Fields

		private readonly ISicsClient _sicsClient;
		/// <summary>
		/// Owned, writable list; consumers see it only through the read-only Calibrations wrapper
		/// built in the constructor, which reflects every change made here.
		/// </summary>
		private readonly ObservableCollection<ICalibration> _calibrations = new ObservableCollection<ICalibration>();
		/// <summary>
		/// Ids reported by the current load: cleared when the load starts, filled by
		/// ProcessCalibrationItem, and read by the removal pass after the command finishes.
		/// </summary>
		private readonly IList<ulong> _updatedIds = new List<ulong>();

		#endregion

		//
		// Properties
		//

		#region Public Properties

		public ReadOnlyObservableCollection<ICalibration> Calibrations { get; }

		#endregion

		//
		// Methods
		//

		#region Con-/Destructors

		public CalibrationManager(ISicsClient sicsClient)
		{
			if (sicsClient == null)
				throw new ArgumentNullException(nameof(sicsClient));

			_sicsClient = sicsClient;
			Calibrations = new ReadOnlyObservableCollection<ICalibration>(_calibrations);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Updates existing objects rather than rebuilding the list, so references held by
		/// consumers stay valid across reloads. It only drops entries the balance no longer
		/// reports.
		/// </summary>
		public async Task LoadCalibrations(CancellationToken cancellationToken)
		{
			_updatedIds.Clear();

			var command = new ListReadCommand(_sicsClient, ProcessCalibrationItem, "XM1073");
			// Resuming on the captured context makes the removal pass and its change notifications
			// run on the caller's context.
			await command.ExecuteAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: true);

			// Remove all unknown calibrations.
			foreach (var calibration in _calibrations.Where(calibration => !_updatedIds.Contains(((Calibration)calibration).Id)).ToList())
				_calibrations.Remove(calibration);
		}

		/// <summary>
		/// The new object is not added to Calibrations; it appears there only once a later
		/// LoadCalibrations reports it.
		/// </summary>
		public ICalibration CreateNewCalibration()
		{
			return new Calibration();
		}

		public Task SaveCalibrationAsync(ICalibration calibration, CancellationToken cancellationToken)
		{
			if (calibration == null)
				throw new ArgumentNullException(nameof(calibration));

			var command = new StatusCommand(_sicsClient, "XM1073");
			// Argument k lands in record field k+1 as read by UpdateCalibration. The three zeros
			// fill fields 7 to 9, so Validity, read back from field 9, is not sent.
			command.AddArgument(calibration.Id).AddArgument(Converter.IdFromCalibrationType(calibration.Type)).AddArgument(calibration.CertificateId).AddArgument(calibration.Description).AddArgument(DateTimeHelper.FormatDate(calibration.CalibrationDate)).AddArgument(DateTimeHelper.FormatDate(calibration.NextCalibrationDueDate)).AddArgument(0).AddArgument(0).AddArgument(0).AddArgument(Converter.IdFromWeighingMode(calibration.WeighingSetting.WeighingMode)).AddArgument(Converter.IdFromEnvironmentalCondition(calibration.WeighingSetting.EnvironmentMode)).AddArgument(Converter.IdFromWeighingValueRelease(calibration.WeighingSetting.ValueRelease)).AddArgument(Converter.IdFromAutoZeroState(calibration.WeighingSetting.AutoZero)).AddArgument(Converter.IdFromReadability(calibration.WeighingSetting.Readability));

			// The caller gets the command's task directly; Calibrations stays unchanged until the
			// next load.
			return command.ExecuteAsync(cancellationToken);
		}

		public Task DeleteCalibrationAsync(ICalibration calibration, CancellationToken cancellationToken)
		{
			if (calibration == null)
				throw new ArgumentNullException(nameof(calibration));
			// An Id of 0 is taken to mean the calibration was never stored on the balance.
			if (calibration.Id == 0)
				throw new ArgumentException("Only calibrations that have been saved may be deleted");

			var command = new StatusCommand(_sicsClient, "XM1074");
			command.AddArgument(calibration.Id);

			return command.ExecuteAsync(cancellationToken);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Maps 0, 1 and 2 to the three validity values; any other id throws, ending the parse of
		/// that record.
		/// </summary>
		private CalibrationValidity ValidityFromId(int id)
		{
			switch (id)
			{
				case 0:
					return CalibrationValidity.NonLegally;
				case 1:
					return CalibrationValidity.Usable;
				case 2:
					return CalibrationValidity.Legally;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// A valid record has exactly 15 fields. A single "A" field means the balance has no
		/// records and is skipped; any other length throws ResponseParsingException.
		/// </summary>
		private void ProcessCalibrationItem(IReadOnlyList<string> data)
		{
			if (data.Count != 15)
			{
				if (data.Count == 1 && data[0] == "A")
					return; // Zero records found.

				throw new ResponseParsingException();
			}

			ulong id = ulong.Parse(data[1]);

			// Recorded before matching, so the removal pass keeps this entry whether it was
			// updated or newly added.
			_updatedIds.Add(id);

			bool updated = false;
			foreach (ICalibration calibration in _calibrations)
			{
				if (((Calibration)calibration).Id != id)
					continue;

				UpdateCalibration((Calibration)calibration, data);
				updated = true;
				break;
			}

			if (!updated)
			{
				var calibration = new Calibration();
				UpdateCalibration(calibration, data);

				_calibrations.Add(calibration);
			}
		}

		/// <summary>
		/// Fields 0, 7 and 8 are not read. Non-numeric fields make int.Parse or ulong.Parse throw,
		/// leaving the object partly updated.
		/// </summary>
		private void UpdateCalibration(Calibration calibration, IReadOnlyList<string> data)
		{
			calibration.Id = ulong.Parse(data[1]);
			calibration.Type = Converter.CalibrationTypeFromId(int.Parse(data[2]));
			calibration.CertificateId = data[3];
			calibration.Description = data[4];
			calibration.CalibrationDate = DateTimeHelper.ParseDate(data[5]);
			calibration.NextCalibrationDueDate = DateTimeHelper.ParseDate(data[6]);
			calibration.Validity = ValidityFromId(int.Parse(data[9]));
			calibration.WeighingSetting.WeighingMode = Converter.WeighingModeFromId(int.Parse(data[10]));
			calibration.WeighingSetting.EnvironmentMode = Converter.EnvironmentalConditionFromId(int.Parse(data[11]));
			calibration.WeighingSetting.ValueRelease = Converter.WeighingValueReleaseFromId(int.Parse(data[12]));
			calibration.WeighingSetting.AutoZero = Converter.AutoZeroStateFromId(int.Parse(data[13]));
			calibration.WeighingSetting.Readability = Converter.ReadabilityFromId(int.Parse(data[14]));
		}

		#endregion
	}
}
