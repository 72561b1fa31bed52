/*
 * Stores the user's entries for the report: next service date, type, serial number, software
 * version and remarks. Each setter validates its input, throws ArgumentException on bad values,
 * and raises a change notification only when the stored value changes. The defaults are fixed at
 * construction. Reset copies them back without notifications, and HasModifications compares every
 * field with its default.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Report.CreateReport
{

    using System;

    using PRIRONOR.Calralio.WorkflowBase;
    using PRIRONOR.Calralio.WorkflowBase.Properties;

    using Properties;

    public class CreateReportSettings : ObservableObject
    {
        /// <summary>
        /// The default next service date is the last day of the month one year ahead, in yyyy-MM-dd
        /// format. It is computed once, so it stays the same for this instance even after the day
        /// changes.
        /// </summary>
        public CreateReportSettings()
        {
            var certificationDateWithDesiredCorrectingPeriod = DateTime.Today.AddYears(1);
            var numberOfDaysInCertificationMonth = DateTime.DaysInMonth(
                certificationDateWithDesiredCorrectingPeriod.Year, certificationDateWithDesiredCorrectingPeriod.Month);
            _defaultNextServiceDate = new DateTime(
                certificationDateWithDesiredCorrectingPeriod.Year, certificationDateWithDesiredCorrectingPeriod.Month,
                numberOfDaysInCertificationMonth).ToString("yyyy-MM-dd");
            _defaultType = string.Empty;
            _defaultSerialNumber = string.Empty;
            _defaultSwVersion = string.Empty;
            _defaultRemarks = string.Empty;
        }

        private string _nextServiceDate;
        private string _type;
        private string _serialNumber;
        private string _swVersion;
        private string _remarks;
        private readonly string _defaultNextServiceDate;
        private readonly string _defaultType;
        private readonly string _defaultSerialNumber;
        private readonly string _defaultSwVersion;
        private readonly string _defaultRemarks;

        public string NextServiceDate
        {
            get => _nextServiceDate;
            set
            {
                // Normalizes to yyyy-MM-dd before comparing, so two spellings of the same date
                // count as no change. Invalid or non-future dates throw here, and nothing is
                // stored.
                var formattedDate = GetFormattedDate(value, true);
                if (!Equals(formattedDate, _nextServiceDate))
                {
                    _nextServiceDate = formattedDate;
                    RaisePropertyChanged(nameof(NextServiceDate));
                }
            }
        }

        public string Type
        {
            get => _type;
            set
            {
                // Type, serial number and software version allow 50 characters; remarks allow 300.
                CheckText(value, 50);
                if (value != _type)
                {
                    _type = value;
                    RaisePropertyChanged(nameof(Type));
                }
            }
        }

        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                CheckText(value, 50);
                if (value != _serialNumber)
                {
                    _serialNumber = value;
                    RaisePropertyChanged(nameof(SerialNumber));
                }
            }
        }

        public string SwVersion
        {
            get => _swVersion;
            set
            {
                CheckText(value, 50);
                if (value != _swVersion)
                {
                    _swVersion = value;
                    RaisePropertyChanged(nameof(SwVersion));
                }
            }
        }

        public string Remarks
        {
            get => _remarks;
            set
            {
                CheckText(value, 300);
                if (value != _remarks)
                {
                    _remarks = value;
                    RaisePropertyChanged(nameof(Remarks));
                }
            }
        }

        /// <summary>
        /// Parses with DateTime.Parse, so accepted input follows the current culture. With
        /// requiresValidDate, the result is yyyy-MM-dd and a parse failure throws InvalidDate.
        /// Without it, the result is dd-MM-yyyy or empty and the future check is skipped. The
        /// future check compares against today, so today's date is rejected and tomorrow's passes.
        /// </summary>
        private string GetFormattedDate(string date, bool requiresValidDate, bool mustBeInTheFuture = true)
        {
            string nextCertificationDate;
            DateTime nextCertificationDateTime = DateTime.MinValue;

            try
            {
                nextCertificationDateTime = DateTime.Parse(date);
                nextCertificationDate = nextCertificationDateTime.ToString(requiresValidDate ? "yyyy-MM-dd" : "dd-MM-yyyy");
            }
            catch
            {
                if (requiresValidDate)
                {
                    throw new ArgumentException(WorkflowBaseText.InvalidDate);
                }
                nextCertificationDate = string.Empty;
            }


            if (mustBeInTheFuture && requiresValidDate && nextCertificationDateTime <= DateTime.Today)
            {
                throw new ArgumentException(WorkflowBaseText.ArgumentExceptionDateMustBeInFuture);
            }

            return nextCertificationDate;
        }

        /// <summary>
        /// Forbidden characters are checked before length, so an overlong value that contains a
        /// colon reports the character error.
        /// </summary>
        private void CheckText(string inputString, int maximumLength)
        {
            if (inputString.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '\'', '\"', '|', '&', '<', '>' }) != -1)
            {
                throw new ArgumentException(PRIRONOR.Calralio.Balance.Properties.Text.NotAllowedCharacters);
            }

            if (inputString.Length > maximumLength)
            {
                throw new ArgumentException(string.Format(PRIRONOR.Calralio.Properties.Text.ArgumentExceptionMaxCharacters, maximumLength));
            }
        }

        /// <summary>
        /// Writes the fields directly, so no PropertyChanged is raised and no validation runs.
        /// </summary>
        public void Reset()
        {
            _nextServiceDate = _defaultNextServiceDate;
            _type = _defaultType;
            _serialNumber = _defaultSerialNumber;
            _swVersion = _defaultSwVersion;
            _remarks = _defaultRemarks;
        }

        /// <summary>
        /// True as soon as any single field differs from its default, including the next service
        /// date default computed at construction.
        /// </summary>
        public bool HasModifications =>
            _nextServiceDate != _defaultNextServiceDate ||
            _type != _defaultType ||
            _serialNumber != _defaultSerialNumber ||
            _swVersion != _defaultSwVersion ||
            _remarks != _defaultRemarks;
    }
}
