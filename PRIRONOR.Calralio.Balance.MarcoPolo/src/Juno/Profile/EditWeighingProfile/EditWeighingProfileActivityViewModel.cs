/*
 * Presents an EditWeighingProfileActivity to the checklist UI and validates what the user enters.
 * Most lists and selections pass straight through to the activity, while the Act* values, the tab
 * indexes and SelectedCalAndMwModes go through GetProperty and SetProperty after being registered
 * in the constructor. Every PropertyChanged from the activity runs _activity_PropertyChanged. That
 * handler validates the smallest net weight and certificate id for the selected tab, rebuilds the
 * instruction text pieces and re-raises dependent properties so the view and ProceedCommand
 * refresh. CanProceed blocks on any validation error, and Proceed hands control back to the
 * activity.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.MarcoPolo.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Juno.Profile.EditWeighingProfile
{
    /// <summary>
    /// The view model for an EditWeighingProfileActivity. - View - Controller stuff
    /// </summary>
    public class EditWeighingProfileActivityViewModel : ChecklistActivityViewModel
    {
        private readonly EditWeighingProfileActivity _activity;
        /// <summary>
        /// Suffix appended to the second working step in every option instruction; the option tab
        /// setter resets it to empty.
        /// </summary>
        private string _optionIsPreselectedText;
        /// <summary>
        /// Extra instruction line set in _activity_PropertyChanged: a calibration and/or smallest
        /// net weight hint when the selected mode includes calibration and option two is enabled,
        /// otherwise a bare line break.
        /// </summary>
        private string _hasCalAndOrMwText;
        /// <summary>
        /// Character paired with _hasCalAndOrMwText, Info with the hint and None otherwise; only
        /// the option one and two instructions use it.
        /// </summary>
        private InstructionCharacter _hasCalAndOrMwCharakter;

        public EditWeighingProfileState ActWeighingProfileState
        {
            get { return _activity.ActWeighingProfileState; }
        }

        /// <summary>
        /// These lists are read from the activity on every access; nothing is cached in the view
        /// model.
        /// </summary>
        public IList<WeighingMode> WModes
        {
            get { return _activity.WModes; }
        }

        public IList<EnvironmentMode> EModes
        {
            get { return _activity.EModes; }
        }

        public IList<ValueRelease> VReleases
        {
            get { return _activity.VReleases; }
        }

        public IList<Readability> ReadabilitiesList
        {
            get { return _activity.ReadabilitiesList; }
        }

        public IList<AutoZero> AutoZeroList
        {
            // A fresh list of all AutoZero values is built on each read.
            get { return Enum.GetValues(typeof(AutoZero)).Cast<AutoZero>().ToList(); }
        }

        public IList<WeighingProfileIsEnabled> WeighingProfileIsEnabledList
        {
            get { return Enum.GetValues(typeof(WeighingProfileIsEnabled)).Cast<WeighingProfileIsEnabled>().ToList(); }
        }

        public List<CalAndMwMode> CalAndMwModeList
        {
            get { return _activity.CalAndMwModeList; }
        }

        public string SmallestNetWeightUnitString
        {
            get { return _activity.SmallestNetWeightUnitString; }
        }

        public bool DatePickerIsEnabled
        {
            get { return _activity.DatePickerIsEnabled; }
        }

        public bool MinWeighEntryIsEnabled
        {
            get { return _activity.MinWeighEntryIsEnabled; }
        }

        public bool CertificateIdIsEnabled
        {
            get { return _activity.CertificateIdIsEnabled; }
        }

        /// <summary>
        /// Used by CanProceed, where it matters only in option one.
        /// </summary>
        private bool ParameterAreChanged
        {
            get { return _activity.ParameterAreChanged; }
        }

        public bool OptionTwoIsEnabled { get { return _activity.OptionTwoIsEnabled; } }

        public ObservableCollection<WeighingMode> SelectedWModes
        {
            get { return _activity.SelectedWModes; }
            set { _activity.SelectedWModes = value; }
        }

        public ObservableCollection<decimal?> SmallestNetWeightValues
        {
            get { return _activity.SmallestNetWeightValues; }
            set { _activity.SmallestNetWeightValues = value; }
        }

        public ObservableCollection<string> ProfileNames
        {
            get { return _activity.ProfileNames; }
            set { _activity.ProfileNames = value; }
        }

        public string ActProfileName
        {
            get { return GetProperty<string>(); }

            set
            {
                SetProperty(value);
                RaisePropertyChanged(nameof(ActProfileName));
            }
        }

        public DateTime ActCalDate
        {
            get { return GetProperty<DateTime>(); }

            set
            {
                SetProperty(value);
                RaisePropertyChanged(nameof(ActCalDate));
            }
        }

        public DateTime ActNextCalDate
        {
            get { return GetProperty<DateTime>(); }

            set
            {
                SetProperty(value);
                RaisePropertyChanged(nameof(ActNextCalDate));
            }
        }

        public ObservableCollection<string> CertificateIds
        {
            get { return _activity.CertificateIds; }
            set { _activity.CertificateIds = value; }
        }

        public string ActCertificateId
        {
            get { return GetProperty<string>(); }

            set
            {
                SetProperty(value);
                RaisePropertyChanged(nameof(ActCertificateId));
            }
        }

        /// <summary>
        /// No explicit RaisePropertyChanged here; _activity_PropertyChanged raises
        /// ActSmallestNetWeight on every activity change.
        /// </summary>
        public string ActSmallestNetWeight
        {
            get { return GetProperty<string>(); }

            set
            {
                SetProperty(value);
            }
        }

        public ObservableCollection<EnvironmentMode> SelectedEModes
        {
            get { return _activity.SelectedEModes; }
            set { _activity.SelectedEModes = value; }
        }

        public ObservableCollection<ValueRelease> SelectedVReleases
        {
            get { return _activity.SelectedVReleases; }
            set { _activity.SelectedVReleases = value; }
        }

        public int SelectedTabIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                SetProperty(value);

                // Switching the main tab re-runs validation of each entry field with clearErrors
                // set, because the checks depend on which tab's mode is selected.
                Validate(nameof(ActProfileName), clearErrors: true);
                Validate(nameof(ActCertificateId), clearErrors: true);
                Validate(nameof(ActSmallestNetWeight), clearErrors: true);
                Validate(nameof(ActCalDate), clearErrors: true);
                Validate(nameof(ActNextCalDate), clearErrors: true);
                Validate(nameof(ActSmallestNetWeight), clearErrors: true);
            }
        }

        public int SelectedOptionTabIndex
        {
            get { return GetProperty<int>(); }
            set
            {
                // Reset before SetProperty so the instruction rebuilt after the change no longer
                // carries the preselected text.
                _optionIsPreselectedText = "";
                SetProperty(value);
                // Date errors are cleared only for option tabs 0 and 1, while tab 2 and above keep
                // them; the other three fields lose their errors on any option tab change.
                if (SelectedOptionTabIndex < 2)
                {
                    ClearError(nameof(ActCalDate));
                    ClearError(nameof(ActNextCalDate));
                }
                ClearError(nameof(ActProfileName));
                ClearError(nameof(ActCertificateId));
                ClearError(nameof(ActSmallestNetWeight));
            }
        }

        public ObservableCollection<DateTime> CalDates
        {
            get { return _activity.CalDates; }
            set { _activity.CalDates = value; }
        }

        public ObservableCollection<DateTime> NextCalDates
        {
            get { return _activity.NextCalDates; }
            set { _activity.NextCalDates = value; }
        }

        public ObservableCollection<WeighingProfileIsEnabled> SelectedIsProfileEnabled
        {
            get { return _activity.SelectedIsProfileEnabled; }
            set { _activity.SelectedIsProfileEnabled = value; }
        }

        public ObservableCollection<Readability> SelectedReadabilities
        {
            get { return _activity.SelectedReadabilities; }
            set { _activity.SelectedReadabilities = value; }
        }

        public ObservableCollection<AutoZero> SelectedAutoZeroOnOff
        {
            get { return _activity.SelectedAutoZeroOnOff; }
            set { _activity.SelectedAutoZeroOnOff = value; }
        }

        public ObservableCollection<CalAndMwMode> SelectedCalAndMwModes
        {
            get { return GetProperty<ObservableCollection<CalAndMwMode>>(); }
            set { SetProperty(value); }
        }

        #region Instruction
        public override Instruction Instruction
        {
            get
            {
                // Each option state adds its own steps after the three shared working steps; the
                // option one and two texts end with the line chosen in _activity_PropertyChanged.
                switch (ActWeighingProfileState)
                {
                    case EditWeighingProfileState.OptionOneState:

                        return new Instruction(
                            MarcoPoloText.FirstWorkingStep + "\r\n" +
                            MarcoPoloText.SecondWorkingStep + _optionIsPreselectedText + "\r\n" +
                            MarcoPoloText.ThirdWorkingStep + "\r\n" + "\r\n" +
                            MarcoPoloText.DefineTheWeighingParameters + "\r\n" + _hasCalAndOrMwText,
                            "\r\n" + "\r\n" + MarcoPoloText.ClickFinishToLoadThem, _hasCalAndOrMwCharakter);

                    case EditWeighingProfileState.OptionTwoState:

                        return new Instruction(
                            MarcoPoloText.FirstWorkingStep + "\r\n" +
                            MarcoPoloText.SecondWorkingStep + _optionIsPreselectedText + "\r\n" +
                            MarcoPoloText.ThirdWorkingStep + "\r\n" + "\r\n" +
                            MarcoPoloText.PrepareTheBalanceForCalibration + "\r\n" +
                            MarcoPoloText.KeepTheBalanceConnectedToLars + "\r\n" +
                            _hasCalAndOrMwText,
                            "\r\n" + MarcoPoloText.ClickFinisToLoadThem_2, _hasCalAndOrMwCharakter);

                    case EditWeighingProfileState.OptionThreeState:
                        // With option two enabled the user defines calibration and/or smallest net
                        // weight; without it, only the smallest net weight.
                        if (_activity.OptionTwoIsEnabled)
                        {
                            return new Instruction(
                                MarcoPoloText.FirstWorkingStep + "\r\n" +
                                MarcoPoloText.SecondWorkingStep + _optionIsPreselectedText + "\r\n" +
                                MarcoPoloText.ThirdWorkingStep + "\r\n" +
                                "\r\n" + MarcoPoloText.DefineTheCalibrationAndOrSmallestNetWeight + "\r\n" +
                                MarcoPoloText.Remark_1 + "\r\n" + "\r\n" + "\r\n",
                                MarcoPoloText.ClickFinishToLoadTheCalibrationAndOrSnw);
                        }
                        else
                        {
                            return new Instruction(
                                MarcoPoloText.FirstWorkingStep + "\r\n" +
                                MarcoPoloText.SecondWorkingStep + _optionIsPreselectedText + "\r\n" +
                                MarcoPoloText.ThirdWorkingStep + "\r\n" +
                                "\r\n" + MarcoPoloText.DefineTheSmallestNetWeight + "\r\n" +
                                MarcoPoloText.Remark_2 + "\r\n" + "\r\n" + "\r\n",
                                MarcoPoloText.ClickFinishToLoadTheSmallestNetWeight);
                        }

                    // Outside the option states the instruction follows the checklist state;
                    // Unknown or any value not listed throws when the property is read.
                    default:
                        switch (_activity.State)
                        {
                            case ChecklistActivityState.Text:
                            case ChecklistActivityState.Finished:
                            case ChecklistActivityState.None:
                                return new Instruction("Test", "ClickFinishToEndTheTask");

                            case ChecklistActivityState.Unknown:
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }
        #endregion

        public EditWeighingProfileActivityViewModel(EditWeighingProfileActivity activity) : base(activity)
        {
            _optionIsPreselectedText = "";
            _hasCalAndOrMwText = "";
            _activity = activity;
            // Subscribes before registering properties, so every later activity change reaches
            // _activity_PropertyChanged.
            _activity.PropertyChanged += _activity_PropertyChanged;

            RegisterProperty<ObservableCollection<Readability>>(_activity, nameof(EditWeighingProfileActivity.SelectedReadabilities));
            RegisterProperty<ObservableCollection<EnvironmentMode>>(_activity, nameof(EditWeighingProfileActivity.SelectedEModes));
            RegisterProperty<ObservableCollection<CalAndMwMode>>(_activity, nameof(EditWeighingProfileActivity.SelectedCalAndMwModes));
            RegisterProperty<ObservableCollection<WeighingMode>>(_activity, nameof(EditWeighingProfileActivity.SelectedWModes));
            RegisterProperty<ObservableCollection<ValueRelease>>(_activity, nameof(EditWeighingProfileActivity.SelectedVReleases));
            RegisterProperty<ObservableCollection<bool>>(_activity, nameof(EditWeighingProfileActivity.SelectedIsProfileEnabled));
            RegisterProperty<ObservableCollection<AutoZero>>(_activity, nameof(EditWeighingProfileActivity.SelectedAutoZeroOnOff));
            RegisterProperty<ObservableCollection<WeighingProfileIsEnabled>>(_activity, nameof(EditWeighingProfileActivity.SelectedIsProfileEnabled));
            RegisterProperty<ObservableCollection<string>>(_activity, nameof(EditWeighingProfileActivity.ProfileNames));
            RegisterProperty<ObservableCollection<string>>(_activity, nameof(EditWeighingProfileActivity.CertificateIds));
            RegisterProperty<string>(_activity, nameof(EditWeighingProfileActivity.ActCertificateId));
            RegisterProperty<int>(_activity, nameof(EditWeighingProfileActivity.SelectedTabIndex));
            RegisterProperty<int>(_activity, nameof(EditWeighingProfileActivity.SelectedOptionTabIndex));
            RegisterProperty<string>(_activity, nameof(EditWeighingProfileActivity.ActProfileName));
            RegisterProperty<DateTime>(_activity, nameof(EditWeighingProfileActivity.CalDates));
            RegisterProperty<DateTime>(_activity, nameof(EditWeighingProfileActivity.NextCalDates));
            RegisterProperty<DateTime>(_activity, nameof(EditWeighingProfileActivity.ActCalDate));
            RegisterProperty<DateTime>(_activity, nameof(EditWeighingProfileActivity.ActNextCalDate));
            RegisterProperty<decimal?>(_activity, nameof(EditWeighingProfileActivity.SmallestNetWeightValues));

            // ActSmallestNetWeight is a string here and a decimal? on the activity;
            // DecimalFromString converts entered text one way and ToString converts back.
            RegisterProperty<decimal?, string>(_activity, nameof(EditWeighingProfileActivity.ActSmallestNetWeight),
               DecimalFromString,
               (i => i.ToString()));
        }

        /// <summary>
        ///  Checks the Data that is enterd by the user
        /// </summary>
        /// <returns></returns>
        public override bool CanProceed()
        {
            // Any validation error blocks proceeding, and the value returned is then always false.
            if (HasErrors)
                return !HasErrors;

            // && binds tighter than ||, so ParameterAreChanged counts only in option one; options
            // two and three can proceed with no changes, and any other state returns false.
            if (ParameterAreChanged && _activity.ActWeighingProfileState == EditWeighingProfileState.OptionOneState ||
                _activity.ActWeighingProfileState == EditWeighingProfileState.OptionTwoState ||
                _activity.ActWeighingProfileState == EditWeighingProfileState.OptionThreeState)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// async void: exceptions from the activity's Proceed are caught and dropped, so none reach
        /// the caller's context.
        /// </summary>
        public override async void Proceed()
        {
            try
            {
                await _activity.Proceed();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// depending on the users input the GUI changes (the pointed section below) 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (e.PropertyName == nameof(_activity.ActSmallestNetWeight) ||
                e.PropertyName == nameof(_activity.SelectedCalAndMwModes) ||
                e.PropertyName == nameof(_activity.SelectedTabIndex) ||
                e.PropertyName == nameof(_activity.SelectedOptionTabIndex))
            {
                // The smallest net weight is checked only on option tab 2 when the selected tab's
                // mode is OnlyMw or WithCalAndMw; otherwise its error is cleared.
                if (SelectedOptionTabIndex == 2 &&
                    (SelectedCalAndMwModes[SelectedTabIndex] == CalAndMwMode.OnlyMw || SelectedCalAndMwModes[SelectedTabIndex] == CalAndMwMode.WithCalAndMw))
                {
                    if (String.IsNullOrEmpty(ActSmallestNetWeight))
                        SetError(nameof(ActSmallestNetWeight), Text.ArgumentExceptionEmptyFieldNotAllowed);

                    bool isParsed = false;
                    decimal smallestNetWeightValue;

                    // Parsing uses the current culture, unlike the invariant parsing in
                    // DataForLftBalances.
                    if (decimal.TryParse(ActSmallestNetWeight, out smallestNetWeightValue))
                    {
                        isParsed = true;
                        // decimal.GetBits element 3 holds the scale in bits 16 to 23, which on
                        // little-endian platforms is byte 2 of its bytes; this is the number of
                        // decimal places as typed. With Dp 2, "0.125" has scale 3 and fails, and
                        // so does "0.120", because trailing zeros are kept.
                        if (BitConverter.GetBytes((decimal.GetBits(smallestNetWeightValue))[3])[2] > _activity.TotalRange.Dp) //decimalplace check
                        {
                            SetError(nameof(ActSmallestNetWeight),
                                String.Format(
                                    Text.MaxDecimalPlacesAllowed,
                                    _activity.TotalRange.Dp));
                        }
                    }

                    // Non-empty text that does not parse gets the only-numbers error; empty text
                    // was already flagged above.
                    if (!isParsed && ActSmallestNetWeight.Length > 0)
                    {
                        SetError(nameof(ActSmallestNetWeight), MarcoPoloText.OnlyNumbersAreAllowed);
                    }

                    // A zero or negative value with an allowed scale, such as "-1" with scale 0,
                    // gets the must-be-greater error.
                    if (isParsed && smallestNetWeightValue <= 0m &&
                        (BitConverter.GetBytes((decimal.GetBits(smallestNetWeightValue))[3])[2] <= _activity.TotalRange.Dp)) //decimalplace check

                        SetError(nameof(ActSmallestNetWeight),
                            String.Format(
                                Text.InputValueMustBeGreater,
                                0.0));

                    // The upper limit is taken in grams and compared with the number as entered.
                    if (isParsed && smallestNetWeightValue > _activity.TotalRange.UpperLimit.Gram)
                    {
                        SetError(nameof(ActSmallestNetWeight),
                            String.Format(
                                Text.InputValueMustBeSmallerOrEqual,
                                _activity.TotalRange.UpperLimit.Gram));
                    }

                    // Only a value in (0, UpperLimit.Gram] with at most Dp decimal places clears
                    // the error; with Dp 2 and a limit of 200, "150.25" passes.
                    if (isParsed && smallestNetWeightValue > 0m && smallestNetWeightValue <= _activity.TotalRange.UpperLimit.Gram && //decimalplace check
                       (BitConverter.GetBytes((decimal.GetBits(smallestNetWeightValue))[3])[2] <= _activity.TotalRange.Dp))
                        ClearError(nameof(ActSmallestNetWeight));
                }
                else
                {
                    ClearError(nameof(ActSmallestNetWeight));
                }
            }

            if (e.PropertyName == nameof(_activity.ActCertificateId) ||
                e.PropertyName == nameof(_activity.SelectedCalAndMwModes) ||
                e.PropertyName == nameof(_activity.SelectedTabIndex) ||
                e.PropertyName == nameof(_activity.SelectedOptionTabIndex))
            {
                // The certificate id is required on option tab 2 when the selected tab's mode
                // includes calibration (WithCalAndMw or OnlyCal).
                if (SelectedOptionTabIndex == 2 &&
                    (SelectedCalAndMwModes[SelectedTabIndex] == CalAndMwMode.WithCalAndMw ||
                    SelectedCalAndMwModes[SelectedTabIndex] == CalAndMwMode.OnlyCal))
                {
                    // Valid length is 1 to 32 characters: an empty id or one of 33 or more sets an
                    // error, and any length in range clears it.
                    if (ActCertificateId.Length > 32)
                        SetError(nameof(ActCertificateId), String.Format(Text.ArgumentExceptionMaxCharacters, 32));

                    if (ActCertificateId.Length == 0)
                    {
                        SetError(nameof(ActCertificateId), Text.ArgumentExceptionEmptyFieldNotAllowed);
                    }


                    if (ActCertificateId.Length <= 32 && ActCertificateId.Length > 0)
                        ClearError(nameof(ActCertificateId));
                }
                else
                {
                    ClearError(nameof(ActCertificateId));
                }
            }

            // Runs on every activity property change, not only those checked above, and picks the
            // extra instruction line and its character.
            if ((SelectedCalAndMwModes[SelectedTabIndex] == CalAndMwMode.WithCalAndMw ||
                SelectedCalAndMwModes[SelectedTabIndex] == CalAndMwMode.OnlyCal) && OptionTwoIsEnabled)
            {
                _hasCalAndOrMwText = MarcoPoloText.HasCalAndOrMwText;
                _hasCalAndOrMwCharakter = InstructionCharacter.Info;
            }
            else
            {
                _hasCalAndOrMwText = "\r\n";
                _hasCalAndOrMwCharakter = InstructionCharacter.None;
            }
            // Re-raising these makes the view reread the instruction, enabled states and fields;
            // ProceedCommand then re-evaluates CanProceed.
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(DatePickerIsEnabled));
            RaisePropertyChanged(nameof(MinWeighEntryIsEnabled));
            RaisePropertyChanged(nameof(CertificateIdIsEnabled));
            RaisePropertyChanged(nameof(ActSmallestNetWeight));
            RaisePropertyChanged(nameof(ActCertificateId));
            RaisePropertyChanged(nameof(ActCalDate));
            RaisePropertyChanged(nameof(ActNextCalDate));
            RaisePropertyChanged(nameof(OptionTwoIsEnabled));
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Converter for ActSmallestNetWeight that parses with the current culture and returns null
        /// for text that does not parse, such as "" or "abc".
        /// </summary>
        private decimal? DecimalFromString(string stringValue)
        {
            decimal value;
            if (decimal.TryParse(stringValue, out value))
            {
                return value;
            }
            return null;
        }
    }
}
