/*
 * Runs the report-creation step of a workflow as a small state machine. Each ProceedAsync call
 * advances CreateReportState; creation first writes a bin entry holding the remark and then asks
 * the injected file handler to create the report XML. Every on-screen text and label is read live
 * from the current configuration object, so setConfiguration changes all of them at once. Without
 * a handler set through SetCustomerReportFileHandler, the steps still run and report success but
 * write nothing.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.CreateReport
{
	public class CreateReportActivity : BaseActivity, IReportActivity
	{
		private string _remark = "";
		private CreateReportState _state;
		/// <summary>
		/// Stays null until SetCustomerReportFileHandler is called; CreateBinEntry and
		/// CreateReportAsync both skip their work while it is null.
		/// </summary>
		private ICustomerReportFileHandler _customerReportFileHandler;
		private CreateReportActivityConfiguration _configuration;
		public override string Name => _configuration.Name;
		public string WaitForCreationInstructionText => _configuration.WaitForCreationInstructionText;
		public string CreatingInstructionText => _configuration.CreatingInstructionText;
		public string CreatedInstructionText => _configuration.CreatedInstructionText;
		public string CreatingFailedInstructionText => _configuration.CreatingFailedInstructionText;
		public string UserHasNoRightsInstructionText => _configuration.NoPermissionInstructionText;
		public string FinishedInstructionText => _configuration.FinishedInstructionText;
		public string ProceedLabelCreated => _configuration.ProceedLabelCreated;
		public string ProceedLabelDefault => _configuration.ProceedLabelDefault;
		public string InstructionTitle => _configuration.InstructionTitle;
		public string InstructionClickNext => _configuration.InstructionClickNext;
		public string InstructionGoToDsm => _configuration.InstructionGoToDsm;
		public bool IsRemarkVisible => _configuration.IsRemarkVisible;

		public virtual string Remark
		{
			get { return _remark; }
			set
			{
				// The value is passed to CheckInputValue with the 300 limit before it is stored,
				// and PropertyChanged is raised only when the text actually differs.
				CheckInputValue(value, 300);
				if (value != _remark)
				{
					_remark = value;
					RaisePropertyChanged();
				}
			}
		}

		public CreateReportActivity()
		{
			_customerReportFileHandler = null;
			_configuration = new CreateReportActivityConfiguration();
		}


		public CreateReportState State
		{
			get { return _state; }
			set
			{
				if (value != _state)
				{
					_state = value;
					RaisePropertyChanged();
				}
			}
		}

		private void Finish()
		{
			RaiseCompleted();
		}

		private async Task CreateReportAsync()
		{
			if (null != _customerReportFileHandler)
			{
				// ConfigureAwait(true) resumes on the captured context, so the State setters that
				// follow raise PropertyChanged there; the two-second delay runs only when a
				// handler is present and keeps the step in Creating.
				await _customerReportFileHandler.CreateDefReportXmlAsync().ConfigureAwait(true);
				await Task.Delay(2000).ConfigureAwait(true);
			}
		}

		private void CreateBinEntry()
		{
			if (null != _customerReportFileHandler)
			{
				var binSection = new BinSection(this);
				// The flag is written through bool.ToString() as "True" or "False"; the Remark key
				// follows only when it is shown, so the section holds one key or two.
				binSection.AddKeyValue("HasRemark", _configuration.IsRemarkVisible.ToString(), EValueType.Text);
				if (_configuration.IsRemarkVisible) 
					binSection.AddKeyValue("Remark", _remark, EValueType.Text);

				_customerReportFileHandler.AddDataToFile(binSection);
			}
		}

		/// <summary>
		/// Each call handles exactly one state. WaitForCreating runs creation and stops at Created
		/// or CreatingFailed. A further call from either of those moves to Finished and completes
		/// the activity. UserHasNoRights records the bin entry, sets Failed and completes while
		/// leaving State unchanged. In Creating or Finished the call does nothing. An exception
		/// from the bin entry or from report creation is caught and becomes CreatingFailed with
		/// Result Failed.
		/// </summary>
		public virtual async Task ProceedAsync()
		{
			switch (State)
			{
				case CreateReportState.WaitForCreating:
					try
					{
						// This is set before the work starts so that CanCancel is false for the
						// whole creation.
						State = CreateReportState.Creating;
						CreateBinEntry();
						await CreateReportAsync().ConfigureAwait(true);
						State = CreateReportState.Created;
						Result = ExecutorResult.Success;
					}
					catch (Exception)
					{
						State = CreateReportState.CreatingFailed;
						Result = ExecutorResult.Failed;
					}
					break;

				case CreateReportState.Created:
				case CreateReportState.CreatingFailed:
					State = CreateReportState.Finished;
					Finish();
					break;
				case CreateReportState.UserHasNoRights:
					CreateBinEntry();
					Result = ExecutorResult.Failed;
					Finish();
					break;
			}
		}

		protected override async Task OnCancelAsync()
		{
			await base.OnCancelAsync();
		}

		public override bool setConfiguration(object configuration)
		{
			if (configuration is CreateReportActivityConfiguration vConfiguration)
			{
				_configuration = vConfiguration;
				// The backing field is written directly, so no PropertyChanged is raised for
				// State; when permission is granted, the current state is left as it was.
				if (!_configuration.HasPermission)
					_state = CreateReportState.UserHasNoRights;
				return true;
			}
			return false;
		}

		public override object getConfiguration()
		{
			return _configuration;
		}

		public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
		{
			_customerReportFileHandler = customerReportFileHandler;
		}

		public bool CanCancel => State != CreateReportState.Creating;
	}
}
