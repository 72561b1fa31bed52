/*
 * Holds a title, a date and a result entered for a reference to a functional test; when Finish is
 * called, it turns the result into the activity outcome and writes a section to the customer
 * report. The title and result setters enforce that the three fields are either all empty or all
 * filled. They check this against the values already stored, so only clearing a field is refused.
 * Finish must run after the fields are set. It sets Result first, then writes the report entry
 * that records Result, and only then raises completion.
 */
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Properties;
using System;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.GsstReference
{
    public class GsstReferenceActivity : BaseActivity
    {
        private readonly ICustomerReportFileHandler _customerReportFileHandler;
        /// <summary>
        /// Upper bound on title length: a 50-character title is accepted and a 51-character one
        /// throws, before any other check runs.
        /// </summary>
        const int _maxLength = 50;

        private string _reportTitle;

        private DateTime? _reportDate;

        private string _reportResult;

        public override string Name
        {
            get { return DrabeBexText.FunctionalTestReportReferenceTitle; }
        }

        public string ReportTitle
        {
            get
            {
                return _reportTitle;
            }
            set
            {
                // A null title passes this check, because null?.Length compared with 50 is false.
                if (value?.Length > _maxLength)
                {
                    throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionMaxCharacters, _maxLength));
                }
                // Null and empty titles skip the character test below. Only non-empty titles are
                // scanned for the listed characters.
                if (string.IsNullOrEmpty(value))
                {
                    // Clearing the title is refused while a date or a result is still stored.
                    if (_reportDate != null || !string.IsNullOrEmpty(_reportResult))
                    {
                        // The empty value is stored before the throw. The title ends up cleared
                        // even though the caller gets an exception, and no change notification is
                        // raised.
                        _reportTitle = value;
                        throw new ArgumentException(string.Format(DrabeBexText.AllFieldsEmptyOrAllFieldsFilled));
                    }
                }
                else if (value.IndexOfAny(new char[] { '\\', '/', ':', '*', '?', '\'', '\"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(PRIRONOR.Calralio.Balance.Properties.Text.NotAllowedCharacters);
                }

                // The notification fires only on a real change, so setting the same title again
                // raises nothing.
                if (value != _reportTitle)
                {
                    _reportTitle = value;
                    RaisePropertyChanged("ReportTitle");
                }
            }
        }

        public DateTime? ReportDate
        {
            get
            {
                return _reportDate;
            }
            set
            {
                // The date has no validation of its own. The all-empty-or-all-filled rule is
                // checked only in the title and result setters, which read the stored date.
                if (value != _reportDate)
                {
                    _reportDate = value;
                    RaisePropertyChanged("ReportDate");
                }
            }
        }

        public string ReportResult
        {
            get
            {
                return _reportResult;
            }
            set
            {
                // Same rule as the title, but with no length or character checks. Here too the
                // empty value is stored before the exception.
                if (string.IsNullOrEmpty(value))
                {
                    if (!string.IsNullOrEmpty(_reportTitle) || _reportDate != null)
                    {
                        _reportResult = value;
                        throw new ArgumentException(string.Format(DrabeBexText.AllFieldsEmptyOrAllFieldsFilled));
                    }
                }

                if (value != _reportResult)
                {
                    _reportResult = value;
                    RaisePropertyChanged("ReportResult");
                }
            }
        }

        public GsstReferenceActivity(ICustomerReportFileHandler customerReportFileHandler)
        {
            if(customerReportFileHandler == null)
            {
                throw new ArgumentNullException(nameof(customerReportFileHandler));
            }
            _customerReportFileHandler = customerReportFileHandler;
        }

        private void CreateCustomerReportEntry()
        {
            // Any exception from building or writing the section is swallowed, so Finish still
            // completes when the entry cannot be written.
            try
            {
                // The section always carries the Result set by Finish, so Result must be assigned
                // before this method runs.
                Section section = new Section(DrabeBexActivity.GsstReference.ToString(), "", Result.ToString());

                // Without a date, only the bare section is written. With a date, a table adds the
                // title, the date formatted as day-month-year with hyphens, and the result.
                if (ReportDate != null)
                {
                    ICustomerReportItem table = TableBuilder.createTable("", DrabeBexText.ReferenceToFunctionalTitle, DrabeBexText.ReportTitle, PRIRONOR.Calralio.Properties.Text.Date, PRIRONOR.Calralio.Balance.Properties.Text.Result);
                    TableBuilder.addDataRowToTable((Table)table, "", "", ReportTitle, ReportDate.Value.ToString("dd-MM-yyyy"), ReportResult);
                    section.addChild(ref table);
                }

                _customerReportFileHandler.AddDataToFile(section);
            }
            catch (Exception )
            {
                //Ignore.
            }
        }

        public Task Finish()
        {
            // The result text is compared against localized strings. Pass gives Executed and Fail
            // gives Failed. NA, null or any other text gives NotApplicable.
            if (ReportResult == PRIRONOR.Calralio.Balance.Properties.Text.ChecklistResultPass)
            {
                Result = ExecutorResult.Executed;
            }
            else if (ReportResult == PRIRONOR.Calralio.Balance.Properties.Text.ChecklistResultFail)
            {
                Result = ExecutorResult.Failed;
            }
            else if(ReportResult == PRIRONOR.Calralio.Balance.Properties.Text.NA)
            {
                Result = ExecutorResult.NotApplicable;
            }
            else
            {
                Result = ExecutorResult.NotApplicable;
            }

            CreateCustomerReportEntry();

            RaiseCompleted();
            // All the work is synchronous, and the returned task is already completed.
            return Task.FromResult(0);
        }
    }
}
