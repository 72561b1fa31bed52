/*
 * Presents the tolerance profile loading activity to a view. It forwards Proceed to the activity
 * and derives the instruction text, the button label and whether Proceed is enabled from the
 * activity's State. A State change raises Instruction and ProceedLabel, and because the command
 * observes Instruction, Prism re-queries CanProceed at the same time.
 */
using System;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Balance.DaVinci.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical.McpToleranceProfile;

public class LoadMcpToleranceProfileSettingsActivityViewModel : ValidatableObservableObject, IViewModel
{
    private readonly LoadMcpToleranceProfileSettingsActivity _activity;

    public LoadMcpToleranceProfileSettingsActivityViewModel(LoadMcpToleranceProfileSettingsActivity activity)
    {
        _activity = activity ?? throw new ArgumentNullException(nameof(activity));;
        
        ProceedCommand = new DelegateCommand(Proceed, CanProceed)
            .ObservesProperty(() => Instruction);
        _activity.PropertyChanged += _activity_PropertyChanged;
    }

    private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(_activity.State))
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ProceedLabel));
        }

    }
    
    public string Name => _activity.Name;
    public DelegateCommand ProceedCommand { get; }

    /// <summary>
    /// Fire and forget; the activity's later State changes update the view through the handler
    /// above.
    /// </summary>
    private void Proceed() => _activity.Proceed();
    
    /// <summary>
    /// False in Finished, where Proceed would do nothing, so the button becomes disabled.
    /// </summary>
    private bool CanProceed() => _activity.State == LoadMcpToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation ||
                                 _activity.State == LoadMcpToleranceProfileSettingsState.ReadyToFinish;
    
    /// <summary>
    /// Any state other than the three named ones throws when the view reads this property.
    /// </summary>
    public Instruction Instruction => _activity.State switch
    {
        LoadMcpToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation =>
            new Instruction(DaVinciText.LoadMcpToleraceProfilesInstruction),
        LoadMcpToleranceProfileSettingsState.ReadyToFinish or LoadMcpToleranceProfileSettingsState.Finished =>
            new Instruction(DaVinciText.ToleraceProfilesLoaded, Text.ClickFinishToCloseTheActivity),
        _ => throw new ArgumentOutOfRangeException()
    };

    /// <summary>
    /// ReadyToFinish and Finished both show the finish label, while awaiting confirmation shows
    /// next.
    /// </summary>
    public string ProceedLabel =>
        _activity.State switch
        {
            LoadMcpToleranceProfileSettingsState.ReadyToFinish or LoadMcpToleranceProfileSettingsState.Finished => 
                Calralio.Properties.Text.Finish,
            LoadMcpToleranceProfileSettingsState.AwaitingLoadServiceToleranceProfileSettingsConfirmation => 
                Calralio.Properties.Text.Next,
            _ => throw new ArgumentOutOfRangeException()
        };
}
