/*
 * Reads the last and next service dates from a device and proposes a new next date at the end of
 * the month one year ahead. It checks user edits against a date window and, on Finish, writes the
 * dates back. It then stores a formatted record and, when a customer report handler was given, a
 * report entry. Subclasses supply the property addresses, the maximum day span and the conversion
 * between device values and DateTime. State drives the UI through ReadyState, LoadDateState and
 * ErrorState.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ServiceDate
{
	public abstract class ServiceDateBaseActivity : BaseActivity, IReportActivity
	{
		private static readonly ILogger Logger = new Logger();
		private readonly IRecordService _recordService;
		private readonly ICore _core;

		private ICustomerReportFileHandler _customerReportFileHandler;
		private bool _needsCustomerReportEntry;
		private DateTime _lastServiceDate;
		/// <summary>
		/// Proposed next date computed on activation. HasUnsavedData compares NextServiceDate
		/// against it.
		/// </summary>
		protected DateTime _proposedNextServiceDate;
		private DateTime _nextServiceDate;
		private ServiceDateFrequency _selectedFrequency;

		private ServiceDateActivityState _state = ServiceDateActivityState.IdleState;

		/// <summary>
		/// Upper bound in days from today for a valid next service date.
		/// </summary>
		protected abstract int MaxDays { get; }
		protected abstract string PropertyAddressLastServiceDate { get; }
		protected abstract string PropertyAddressNextServiceDate { get; }
		/// <summary>
		/// Converts a raw GetProperty reply into a date. It is used for both addresses.
		/// </summary>
		protected abstract DateTime GetDateFromDeviceReply(object reply);
		protected abstract object GetDateObjectForSendingToDevice(DateTime date);

		protected IDeviceCommunication DeviceCommunication { get; }

		public virtual bool CanEditLastServiceDate => false;

		public ServiceDateActivityState State
		{
			get { return _state; }
			// PropertyChanged is raised only on a real change, so setting the same state twice
			// does not notify bound views.
			protected set
			{
				if (value != _state)
				{
					_state = value;
					RaisePropertyChanged(nameof(State));
				}
			}
		}

		public virtual ObservableCollection<ServiceDateFrequency> FrequencyList
		{
			get
			{
				// A new collection is built on every read. DoNotLoad is not offered here, although
				// Finish and the view handle it.
				return new ObservableCollection<ServiceDateFrequency> { ServiceDateFrequency.SelectFrequency, ServiceDateFrequency.InOneYear, ServiceDateFrequency.InSixMonths, ServiceDateFrequency.InThreeMonths };
			}
		}

		public ServiceDateBaseActivity(IRecordService recordService, ICore core, IDeviceCommunication deviceCommunication)
		{
			if (core == null)
			{
				throw new ArgumentNullException(nameof(core));
			}

			if (recordService == null)
			{
				throw new ArgumentNullException(nameof(recordService));
			}

			if (deviceCommunication == null)
			{
				throw new ArgumentNullException(nameof(deviceCommunication));
			}

			DeviceCommunication = deviceCommunication;
			_recordService = recordService;
			_core = core;
		}

		/// <summary>
		/// Builds the activity without a communication channel, so DeviceCommunication stays null
		/// with this constructor.
		/// </summary>
		public ServiceDateBaseActivity(IRecordService recordService, ICore core)
		{
			if (core == null)
			{
				throw new ArgumentNullException(nameof(core));
			}

			if (recordService == null)
			{
				throw new ArgumentNullException(nameof(recordService));
			}

			_recordService = recordService;
			_core = core;
		}

		public DateTime LastServiceDate
		{
			get
			{
				return _lastServiceDate;
			}

			set
			{
				// Validation runs only when a subclass allows editing. The base check accepts any
				// value.
				if (CanEditLastServiceDate)
				{
					CheckLastServiceDate(value);
				}

				_lastServiceDate = value;

				RaisePropertyChanged(nameof(LastServiceDate));
				RaisePropertyChanged(nameof(HasUnsavedData));
			}
		}

		public DateTime NextServiceDate
		{
			get
			{
				return _nextServiceDate;
			}
			set
			{
				// The check throws ServiceDateException before the field is touched, so a rejected
				// date leaves the old value in place.
				CheckNextServiceDateValue(value);
				
				_nextServiceDate = value;

				RaisePropertyChanged(nameof(NextServiceDate));
				RaisePropertyChanged(nameof(HasUnsavedData));
			}
		}

		public ServiceDateFrequency SelectedFrequency
		{
			get
			{
				return _selectedFrequency;
			}
			set
			{
				_selectedFrequency = value;

				RaisePropertyChanged(nameof(SelectedFrequency));
				RaisePropertyChanged(nameof(HasUnsavedData));
			}
		}

		protected virtual void CheckLastServiceDate(DateTime dateTime)
		{}

		protected virtual void CheckNextServiceDateValue(DateTime dateTime)
		{
			// The valid window is strictly after today and at most MaxDays ahead. For example,
			// with MaxDays 365, tomorrow through today plus 365 days are accepted, and today
			// itself is rejected. DateTime.Compare compares ticks and ignores Kind.
			if(DateTime.Compare(dateTime, DateTime.Today) <= 0)
			{
				throw new ServiceDateException(PRIRONOR.Calralio.Balance.Properties.Text.ArgumentExceptionNextServiceDateNotBeforeLastServiceDate);
			}

			if(DateTime.Compare(dateTime, DateTime.Today.AddDays(MaxDays)) > 0)
			{
				throw new ServiceDateException(string.Format(CommonBaseClassesText.DateCannotBeMoreThanDaysInFuture, MaxDays));
			}
		}

		protected override async Task OnActivatedAsync(CancellationToken cancellationToken)
		{
			try
			{
				await base.OnActivatedAsync(cancellationToken);

				// An ErrorState set earlier is kept rather than replaced by ReadyState.
				if (State != ServiceDateActivityState.ErrorState)
				{
					State = ServiceDateActivityState.ReadyState;
				}
			}
			catch (Exception)
			{
				State = ServiceDateActivityState.ErrorState;
			}
		}

		protected override async Task OnActivateAsync(CancellationToken cancellationToken)
		{
			// This check sits outside the try, so a missing connection propagates as
			// ConnectionRequiredException instead of setting ErrorState.
			if (_core.CoreState != CoreState.Connected)
			{
				throw new ConnectionRequiredException();
			}

			try
			{
				State = ServiceDateActivityState.IdleState;
				var lastServiceDateReply = await DeviceCommunication.GetProperty(cancellationToken, PropertyAddressLastServiceDate);

				// The backing fields are written directly, so no validation runs and no date
				// change is announced here.
				_lastServiceDate = GetDateFromDeviceReply(lastServiceDateReply);

				// The proposal is today plus one year, moved to the last day of that month in UTC.
				// For example, day 12 of a month that has 30 days next year becomes day 30 of it.
				var newServiceDate = DateTime.Today.AddYears(1);
				var daysInMonth = DateTime.DaysInMonth(newServiceDate.Year, newServiceDate.Month);
				_proposedNextServiceDate = new DateTime(newServiceDate.Year, newServiceDate.Month, daysInMonth, 0, 0, 0,
				                                        DateTimeKind.Utc);
				_nextServiceDate = _proposedNextServiceDate;
				RaisePropertyChanged(nameof(HasUnsavedData));

				// This second read uses the activity's own token, not the cancellationToken
				// parameter. Its value is only logged.
				var nextServiceDateReply = await DeviceCommunication.GetProperty(CancellationTokenSource.Token, PropertyAddressNextServiceDate);

				var nextServiceDate = GetDateFromDeviceReply(nextServiceDateReply);

				Logger.Debug($"Next service date from device: {nextServiceDate}");
			}
			catch
			{
				State = ServiceDateActivityState.ErrorState;
			}
		}

		public async Task Finish()
		{
			// In ErrorState nothing is sent or recorded, but completion is still raised below.
			if (State != ServiceDateActivityState.ErrorState)
			{
				try
				{
					State = ServiceDateActivityState.LoadDateState;

					// The delay uses the activity token, so cancelling the activity ends Finish
					// through the catch below.
					await Task.Delay(1000, CancellationTokenSource.Token);

					await SendDataToDevice();

					var result = new FormattedResult();
					result.AppendTitle(new Title { Key = "Balance:ServiceDateTitle" });
					// LastServiceDate is recorded as read from the device, while SendDataToDevice
					// writes today as the new last service date.
					result.AppendParameter(new Parameter { Key = "Osmanthus:CurrentTodaysServiceDate", Value = LastServiceDate.ToShortDateString() });
					result.AppendParameter(new Parameter { Key = "Balance:NextServiceDate", Value = NextServiceDate.ToShortDateString() });

					_recordService.StartRecord(GetType().FullName);
					_recordService.AppendPart(result);
					_recordService.FinishRecord(null);

					Result = ExecutorResult.ValueStored;

					// A report entry is written only when a handler was set and the user did not
					// pick DoNotLoad.
					if (_needsCustomerReportEntry && (SelectedFrequency != ServiceDateFrequency.DoNotLoad))
					{
						CreateCustomerReportEntry();
					}
				}
				catch
				{
					// On any failure the activity stays in ErrorState and returns without raising
					// completion.
					State = ServiceDateActivityState.ErrorState;
					return;
				}
			}

			RaiseCompleted();
		}

		protected virtual async Task SendDataToDevice()
		{
			var debug = GetDateObjectForSendingToDevice(NextServiceDate);
			Logger.Debug($"NextServiceDate value sent to device: {debug}");
			// The next date is written before the last date. If the second write fails, the device
			// already holds the new next date.
			await DeviceCommunication.SetProperty(CancellationTokenSource.Token, PropertyAddressNextServiceDate, GetDateObjectForSendingToDevice(NextServiceDate));
			await DeviceCommunication.SetProperty(CancellationTokenSource.Token, PropertyAddressLastServiceDate, GetDateObjectForSendingToDevice(DateTime.Today));
		}

		/// <summary>
		/// DateTime equality ignores Kind, so a local date set by the view equals the UTC proposal
		/// for the same day.
		/// </summary>
		public override bool HasUnsavedData => _proposedNextServiceDate != NextServiceDate;

		public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
		{
			// Passing null turns customer report entries off again.
			_needsCustomerReportEntry = (customerReportFileHandler != null);
			_customerReportFileHandler = customerReportFileHandler;
		}

		protected virtual void CreateCustomerReportEntry()
		{
			var section = CreateSection();
			// The fixed "yyyy-MM-dd" pattern contains no culture-dependent separators, so the
			// stored date text is the same in every culture.
			ICustomerReportItem text = new PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems.Text(AdditionalCertificateData.HealthCheck.ToString(), string.Empty, NextServiceDate.ToString("yyyy-MM-dd"));

			section.addChild(ref text);

			_customerReportFileHandler.AddDataToFile(section);
		}

		protected virtual Section CreateSection()
		{
			return new Section("NextServiceDate", string.Empty);
		}

		/// <summary>
		/// Writes both dates and the frequency name as key/value pairs. The dates are stored as
		/// plain strings, the frequency as a UTF-8 string.
		/// </summary>
		protected virtual void CreateBinSectionReportEntry()
		{
			var binSection = new BinSection(this);

			binSection.AddKeyValue("LastServiceDate",
			                       LastServiceDate.ToString("yyyy-MM-dd"),
			                       EValueType.et_string);
			binSection.AddKeyValue("NextServiceDate",
			                       NextServiceDate.ToString("yyyy-MM-dd"),
			                       EValueType.et_string);
			binSection.AddKeyValue("SelectedFrequency",
			                       _selectedFrequency.ToString(),
			                       EValueType.et_UTF8String);

			_customerReportFileHandler.AddDataToFile(binSection);
		}
	}
}
