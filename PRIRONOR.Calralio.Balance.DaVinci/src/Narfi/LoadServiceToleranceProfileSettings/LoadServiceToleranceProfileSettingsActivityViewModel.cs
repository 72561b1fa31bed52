/*
 * Adapts the settings activity for binding. Option lists and the auto-zero flag are read straight
 * from the activity, the instruction and button label are derived from its State, and
 * ProceedCommand forwards to the activity's Proceed. Listening to the activity's PropertyChanged,
 * it re-raises Instruction and ProceedLabel when State changes, which lets the command re-check
 * CanProceed. The edited WeighingSetting is the profile's own instance, so changes made through it
 * are what the activity saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Prism.Commands;
using PRIRONOR.Calralio;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Localization;
using System.Linq;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.LoadServiceToleranceProfileSettings
{
  public class LoadServiceToleranceProfileSettingsActivityViewModel : ValidatableObservableObject, IViewModel
  {
    private readonly LoadServiceToleranceProfileSettingsActivity _activity;
    
    #region properties

    /// <summary>
    /// Builds a new list of every AutoZero value on each read; unlike the other lists, the balance
    /// does not narrow it.
    /// </summary>
    public IList<AutoZero> AutoZeroList
    {
      get
      {
        return Enum.GetValues(typeof(AutoZero)).Cast<AutoZero>().ToList();
      }
    }

    public IList<Weighing.EnvironmentMode> EnvironmentList
    {
      get { return _activity.EnviromentModeList; }
    }

    public IList<Weighing.WeighingMode> WeighingModesList
    {
      get { return _activity.WeighingModesList; }
    }

    public IList<Weighing.ValueRelease> ValueReleaseList
    {
      get { return _activity.ValueReleaseList; }
    }

    public IEnumerable<Weighing.Readability> ReadabilityList
    {
      get { return _activity.ReadabilitiesList; }
    }
        public bool AutoZeroFunctionSettings
        {
            get { return _activity.AutoZeroFunctionSettings; }
        }

        private WeighingSetting _weighingSetting = new WeighingSetting();
    public WeighingSetting WeighingSetting
    {
      get { return _weighingSetting; }
      set
      {
        if (value==_weighingSetting) return;
        _weighingSetting = value;
        RaisePropertyChanged("WeighingSetting");
      }
    }
    #endregion
    #region constructors

    public LoadServiceToleranceProfileSettingsActivityViewModel(LoadServiceToleranceProfileSettingsActivity activity)
    {
      if (activity == null)
        throw new ArgumentNullException(nameof(activity));
      _activity = activity;

      // Requires the activity to have already loaded a profile, since a null
      // ServiceToleranceProfile throws here. If the profile's setting is null, a fresh instance is
      // used instead.
      WeighingSetting = _activity.ServiceToleranceProfile.WeighingSetting ?? new WeighingSetting();

      
      // ObservesProperty makes the command re-check CanProceed whenever this object raises a
      // change for Instruction.
      ProceedCommand = new DelegateCommand(Proceed, CanProceed)
          .ObservesProperty(() => Instruction);
      _activity.PropertyChanged += _activity_PropertyChanged;
    }

    #endregion

    #region commands

    /// <summary>
    /// Only State changes affect Instruction and ProceedLabel. AutoZeroFunctionSettings is
    /// re-raised on every activity notice, whatever its name.
    /// </summary>
    private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "State")
      {
        RaisePropertyChanged("Instruction");
        RaisePropertyChanged("ProceedLabel");
      }

      RaisePropertyChanged("AutoZeroFunctionSettings");
    }

    public string Name
    {
      get { return _activity.Name; }
    }

    public DelegateCommand ProceedCommand { get; }
    
    #endregion

    #region command helpers

    private void Proceed()
    {
      _activity.Proceed();
    }
    /// <summary>
    /// Enables the command only in the two awaiting states, which are the same states in which
    /// Proceed does anything.
    /// </summary>
    private bool CanProceed()
    {
      return _activity.State == LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation
          || _activity.State == LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation;
    }
    #endregion
    #region implementation of IViewModel
    public Instruction Instruction
    {
      get
      {
        switch (_activity.State)
        {
          case LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation:
            return new Instruction(Text.SetWeighingSettingsAndClickFinishToLoad);
          case LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation:
            return new Instruction(Text.ReadabilityErrorMsg, Text.ClickNextInstruction, InstructionCharacter.INeedHelp);
          default:
            // Only the two awaiting states have an instruction. Reading this property in any other
            // state returns null.
            return null;
        }
      }
    }

    /// <summary>
    /// ReadyToFinish, confirmation and Finished all show Finish, and wrong selection shows Next.
    /// Any other state throws ArgumentOutOfRangeException when a binding reads the label.
    /// </summary>
    public string ProceedLabel
    {
      get
      {
        switch (_activity.State)
        {
          case LoadServiceToleranceProfileSettingsState.ReadyToFinish:
            return global::PRIRONOR.Calralio.Properties.Text.Finish;
          case LoadServiceToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation:
          case LoadServiceToleranceProfileSettingsState.Finished:
            return global::PRIRONOR.Calralio.Properties.Text.Finish;
          case LoadServiceToleranceProfileSettingsState.AwaitingWrongSelectionConfirmation:
            return global::PRIRONOR.Calralio.Properties.Text.Next;
          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }
    #endregion
  }
}
