/*
 * Holds the editable fields of a certificate as strings, checking each value on set and raising
 * PropertyChanged only when the stored value changes. Date fields go through GetFormattedDate,
 * which parses them and rewrites them in a fixed format. Text fields go through CheckTextLength.
 * Invalid input throws ArgumentException before the field is touched. The constructor computes the
 * default values once; Reset copies them into the fields, and HasModifications compares the fields
 * against those same defaults.
 */
namespace PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate
{
    using System;

    using PRIRONOR.Calralio.WorkflowBase.Properties;

    /// <summary>
    /// The base certificate settings.
    /// </summary>
    public abstract class CertificateBaseSettings : ObservableObject
    {
        /// <summary>
        /// Stored as a yyyy-MM-dd string, and the setter only accepts a value that parses and falls
        /// after today.
        /// </summary>
        private string _nextServiceDate;

        private string _weightSetNo;

        private string _certificateNo;

        /// <summary>
        /// DateOfIssue and CalibrationDueDate are stored as dd-MM-yyyy, or as an empty string when
        /// the input does not parse.
        /// </summary>
        private string _dateOfIssue;

        private string _calibrationDueDate;

        private string _remarks;

        /// <summary>
        /// The defaults are fixed at construction, so a later Reset or HasModifications check uses
        /// the next service date computed when the instance was created, even on a later day.
        /// </summary>
        private readonly string _defaultNextServiceDate;
        private readonly string _defaultWeightSetNo;
        private readonly string _defaultCertificateNo;
        private readonly string _defaultDateOfIssue;
        private readonly string _defaultCalibrationDueDate;
        private readonly string _defaultRemarks;

        public CertificateBaseSettings()
        {
            // The default next service date is the last day of the month one year from today. For
            // a today in mid-March, AddYears gives mid-March of next year, DaysInMonth returns 31,
            // and the default becomes the 31st of that March.
            DateTime newDate = DateTime.Today.AddYears(1);
            int daysInMonth = DateTime.DaysInMonth(newDate.Year, newDate.Month);

            this._defaultNextServiceDate = new DateTime(newDate.Year, newDate.Month, daysInMonth).ToString("yyyy-MM-dd");
            this._defaultWeightSetNo = string.Empty;
            this._defaultCertificateNo = string.Empty;
            this._defaultDateOfIssue = string.Empty;
            this._defaultCalibrationDueDate = string.Empty;
            this._defaultRemarks = string.Empty;
            // Must come after the defaults are assigned, because it copies them into the working
            // fields.
            this.Reset();
        }

        /// <summary>
        /// Gets or sets the next service date.
        /// </summary>
        public string NextServiceDate
        {
            get
            {
                return this._nextServiceDate;
            }

            set
            {
                // Passing true makes an unparseable or non-future date throw, leaving the current
                // value unchanged. A valid date is normalised to yyyy-MM-dd before the comparison,
                // so re-entering the same date in another format raises no event.
                var formattedDate = this.GetFormattedDate(value, true);
                if (!Equals(formattedDate, this._nextServiceDate))
                {
                    this._nextServiceDate = formattedDate;
                    this.RaisePropertyChanged("NextServiceDate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the weight set no.
        /// </summary>
        public virtual string WeightSetNo
        {
            get
            {
                return this._weightSetNo;
            }

            set
            {
                // A minimum of 0 allows an empty string; more than 30 characters throws before the
                // value is stored.
                CheckTextLength(value, 0, 30);
                if (!Equals(value, this._weightSetNo))
                {
                    this._weightSetNo = value;
                    this.RaisePropertyChanged("WeightSetNo");
                }
            }
        }

        /// <summary>
        /// Gets or sets the certificate no.
        /// </summary>
        public virtual string CertificateNo
        {
            get
            {
                return this._certificateNo;
            }

            set
            {
                CheckTextLength(value, 0, 30);
                if (!Equals(value, this._certificateNo))
                {
                    this._certificateNo = value;
                    this.RaisePropertyChanged("CertificateNo");
                }
            }
        }

        /// <summary>
        /// Gets or sets the date of issue.
        /// </summary>
        public string DateOfIssue
        {
            get
            {
                return this._dateOfIssue;
            }

            set
            {
                // Passing false turns an unparseable value into an empty string instead of
                // throwing, and skips the future-date check, so past dates are accepted.
                var formattedDate = this.GetFormattedDate(value, false);
                if (!Equals(formattedDate, this._dateOfIssue))
                {
                    this._dateOfIssue = formattedDate;
                    this.RaisePropertyChanged("DateOfIssue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the calibration due date.
        /// </summary>
        public string CalibrationDueDate
        {
            get
            {
                return this._calibrationDueDate;
            }

            set
            {
                var formattedDate = this.GetFormattedDate(value, false);
                if (!Equals(formattedDate, this._calibrationDueDate))
                {
                    this._calibrationDueDate = formattedDate;
                    this.RaisePropertyChanged("CalibrationDueDate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the remarks.
        /// </summary>
        public string Remarks
        {
            get
            {
                return this._remarks;
            }

            set
            {
                CheckTextLength(value, 0, 300);
                if (!Equals(value, this._remarks))
                {
                    this._remarks = value;
                    this.RaisePropertyChanged("Remarks");
                }
            }
        }

        /// <summary>
        /// Checks the length of the text.
        /// </summary>
        /// <param name="inputString">
        /// The input string.
        /// </param>
        /// <param name="minimumLength">
        /// The minimum length.
        /// </param>
        /// <param name="maximumLength">
        /// The maximum length.
        /// </param>
        protected void CheckTextLength(string inputString, int minimumLength, int maximumLength = int.MaxValue)
        {
            // This rejects an empty value only when a minimum above zero is asked for. Every
            // setter here passes 0, so an empty string goes on to the length checks and passes
            // them.
            if (minimumLength > 0 && string.IsNullOrEmpty(inputString))
            {
                throw new ArgumentException(string.Format(WorkflowBaseText.ArgumentExceptionEmptyFieldNotAllowed, string.Empty));
            }

            var validString = inputString;

            // Both bounds are inclusive: with maximumLength 30, a 30-character string passes and a
            // 31-character string throws.
            if (inputString.Length < minimumLength)
            {
                throw new ArgumentException(string.Format(WorkflowBaseText.ArgumentExceptionMinCharacters, string.Empty, minimumLength));
            }

            if (validString.Length > maximumLength)
            {
                throw new ArgumentException(string.Format(WorkflowBaseText.ArgumentExceptionMaxCharacters, string.Empty, maximumLength));
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Assigns the fields directly, bypassing the setters, so no validation runs and no
            // PropertyChanged is raised for the restored values.
            this._nextServiceDate = this._defaultNextServiceDate;
            this._weightSetNo = this._defaultWeightSetNo;
            this._certificateNo = this._defaultCertificateNo;
            this._dateOfIssue = this._defaultDateOfIssue;
            this._calibrationDueDate = this._defaultCalibrationDueDate;
            this._remarks = this._defaultRemarks;
        }

        /// <summary>
        /// Gets a value whether there are modifications to the default values
        /// </summary>
        public bool HasModifications
        {
            get
            {
                // Uses ordinal string comparison. This works because the date setters normalise
                // their input: setting NextServiceDate to the default date in any parseable form
                // stores the same yyyy-MM-dd text and counts as unmodified.
                if (this._nextServiceDate != this._defaultNextServiceDate ||
                    this._weightSetNo != this._defaultWeightSetNo ||
                    this._certificateNo != this._defaultCertificateNo ||
                    this._dateOfIssue != this._defaultDateOfIssue ||
                    this._calibrationDueDate != this._defaultCalibrationDueDate ||
                    this._remarks != this._defaultRemarks)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the formatted date.
        /// </summary>
        /// <param name="date">
        /// The date.
        /// </param>
        /// <param name="requiresValidDate">
        /// The requires Valid Date.
        /// </param>
        /// <param name="mustBeInTheFuture"></param>
        /// <returns>
        /// The formatted date.
        /// </returns>
        private string GetFormattedDate(string date, bool requiresValidDate, bool mustBeInTheFuture = true)
        {
            string result;
            // Stays MinValue if parsing fails. The future check below then only matters when
            // requiresValidDate is true, and in that case the catch has already thrown.
            var dateTime = DateTime.MinValue;

            try
            {
                // Parses with the current culture's rules. A null or unrecognised string throws
                // here and is handled by the catch below.
                dateTime = DateTime.Parse(date);

                if (requiresValidDate)
                {
                    result = dateTime.ToString("yyyy-MM-dd");
                }
                else
                {
                    result = dateTime.ToString("dd-MM-yyyy");
                }
            }
            catch
            {
                if (requiresValidDate)
                {
                    throw new ArgumentException(WorkflowBaseText.InvalidDate);
                }

                result = string.Empty;
            }

            // Requires a strictly later day: a date equal to today throws, as does any earlier
            // one. None of the setters passes mustBeInTheFuture, so it is always true here.
            if (mustBeInTheFuture && requiresValidDate && dateTime <= DateTime.Today)
            {
                throw new ArgumentException(WorkflowBaseText.ArgumentExceptionDateMustBeInFuture);
            }

            return result;
        }
    }
}
