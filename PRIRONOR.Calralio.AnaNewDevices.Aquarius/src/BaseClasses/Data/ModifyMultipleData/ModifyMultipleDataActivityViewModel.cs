/*
 * Presents a modify-data activity to the view: it maps the activity's state to an instruction,
 * enables the proceed command, and opens a service manual document. It subscribes to the
 * activity's State changes and to every property item's changes, so edits and state transitions
 * re-evaluate the proceed command. Proceed calls the activity's Execute in the Ready, Error and
 * ReadyToFinish states. Connector failures publish a ConnectionRequiredEvent and any other
 * exception is logged. The template selector in the same file picks a data template from the type
 * of the templated parent's DataContext, with a general fallback.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData
{
  /// <summary>
  /// ViewModel for activity ModifyMultipleData
  /// </summary>
  public abstract class ModifyMultipleDataActivityViewModel : ValidatableObservableObject, IViewModel
  {
    /// <summary>
    /// Static, so one logger serves all instances for the errors caught in Proceed.
    /// </summary>
    private static readonly ILogger Logger = new Logger();
    private readonly ModifyMultipleDataActivity _activity;
    private readonly IEventNotifier _eventNotifier;
    private readonly IMediaManager _mediaManager;

    /// <summary>
    /// Gets the instruction shown when the modules are not registered
    /// </summary>
    protected abstract string NotInDsmInstruction { get; }

    /// <summary>
    /// Gets the instruction shown when the modules belong to a different customer
    /// </summary>
    protected abstract string HasDifferentCustomerIdInstruction { get; }

    public string Name
    {
      get
      {
        return _activity.Name;
      }
    }

    /// <summary>
    /// Gets the OpenServiceManualCommand
    /// </summary>
    public DelegateCommand OpenServiceManualCommand
    {
      get;
    }

    /// <summary>
    /// Gets the InstructionText
    /// </summary>
    protected virtual string InstructionText
    {
      get
      {
        // Default text used as the secondary line of the Ready instructions; subclasses override
        // it.
        return Properties.AquariusText.SetCounterInstruction;
      }
    }

    /// <summary>
    /// Gets the list of device properties
    /// </summary>
    public System.Collections.Generic.IReadOnlyList<IDevicePropertiesBaseList> PropertiesToModify
    {
      get
      {
        return _activity.PropertiesToModify;
      }
    }

    /// <summary>
    /// Gets the proceed command
    /// </summary>
    public DelegateCommand ProceedCommand
    {
      get;
    }

    /// <summary>
    /// Gets the CanEdit flag
    /// </summary>
    public bool CanEdit
    {
      get
      {
        return _activity.CanEdit;
      }
    }

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this reads (Ready and no list has errors) or Error
    /// or ReadyToFinish; Downloading always gives false.
    /// </summary>
    protected virtual bool CanProceed()
    {
      return _activity.State == ModifyMultipleDataState.Ready
        && PropertiesToModify.All(propertyList => !propertyList.HasErrors)
        || _activity.State == ModifyMultipleDataState.Error
        || _activity.State == ModifyMultipleDataState.ReadyToFinish;
    }


    /// <summary>
    /// Gets the instruction
    /// </summary>
    public virtual Instruction Instruction
    {
      get
      {
        // In Ready, a missing DSM registration takes priority over a customer mismatch, and the
        // plain instruction appears only when both checks pass.
        switch (_activity.State)
        {
          case ModifyMultipleDataState.Ready:
            if (!_activity.ModulesAreInDsm)
            {
              return new Instruction(this.NotInDsmInstruction, this.InstructionText, InstructionCharacter.Information);
            }
            else if (!_activity.ModulesHaveSameCustomerIdAsEva)
            {
              return new Instruction(this.HasDifferentCustomerIdInstruction, this.InstructionText, InstructionCharacter.Information);
            }
            else
            {
              return new Instruction(this.InstructionText);
            }
          case ModifyMultipleDataState.Downloading:
            return new Instruction(Text.DownloadingDataInstruction);
          case ModifyMultipleDataState.ReadyToFinish:
            return new Instruction(Text.CountersClearedInstruction, InstructionCharacter.Clock);
          case ModifyMultipleDataState.Error:
            return new Instruction(Text.DataDownloadFailedIntruction, Properties.AquariusText.EnsureModuleIsConnected, InstructionCharacter.ExclamationMark);

          default:
            // Any state outside the four handled here makes the getter throw.
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    /// <summary>
    /// Gets the service manual number for checklist buttons.
    /// </summary>
    protected virtual string ChecklistServiceManualNumber { get; } = string.Empty;

    /// <summary>
    /// Creates a new instance of the <see cref="ModifyMultipleDataActivityViewModel"/> class
    /// </summary>
    public ModifyMultipleDataActivityViewModel(ModifyMultipleDataActivity activity, IEventNotifier eventNotifier)
    {
      if (activity == null)
      {
        throw new ArgumentNullException("activity");
      }
      if (eventNotifier == null)
      {
        throw new ArgumentNullException("eventNotifier");
      }

      this._activity = activity;
      this._eventNotifier = eventNotifier;

      // The command calls CanProceed on each query, so it only updates after
      // RaiseCanExecuteChanged is called in the handlers below.
      this.ProceedCommand = new DelegateCommand(this.Proceed, this.CanProceed);

      this._activity.PropertyChanged += this.Activity_PropertyChanged;
      // Each property item is subscribed so that edits re-check the error condition in CanProceed;
      // this reads the activity's lists once, at construction time.
      foreach (IDevicePropertiesBaseList propertyList in this.PropertiesToModify)
      {
        foreach (SingleStringBaseDeviceProperty singlePropertyItem in propertyList.List)
        {
          singlePropertyItem.PropertyChanged += this.Counter_PropertyChanged;
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ModifyMultipleDataActivityViewModel"/> class.  
    /// </summary>
    /// <param name="activity">The activity.</param>
    /// <param name="mediaManager">The media manager</param>
    /// <param name="eventNotifier">The event notifier</param>
    public ModifyMultipleDataActivityViewModel(ModifyMultipleDataActivity activity, IMediaManager mediaManager, IEventNotifier eventNotifier)
    {
      if (activity == null)
      {
        throw new ArgumentNullException("activity");
      }

      if (mediaManager == null)
      {
        throw new ArgumentNullException("mediaManager");
      }

      if (eventNotifier == null)
      {
        throw new ArgumentNullException("eventNotifier");
      }

      this._activity = activity;
      this._mediaManager = mediaManager;
      this._eventNotifier = eventNotifier;
      // Unlike the two-argument constructor, this one also stores the media manager and creates
      // OpenServiceManualCommand.
      this.ProceedCommand = new DelegateCommand(this.Proceed, this.CanProceed);

      this._activity.PropertyChanged += this.Activity_PropertyChanged;
      this.OpenServiceManualCommand = new DelegateCommand(this.OpenServiceManual);
      foreach (IDevicePropertiesBaseList propertyList in this.PropertiesToModify)
      {
        foreach (SingleStringBaseDeviceProperty singlePropertyItem in propertyList.List)
        {
          singlePropertyItem.PropertyChanged += this.Counter_PropertyChanged;
        }
      }
    }

    private void OpenServiceManual()
    {
      // Opens the document named by ChecklistServiceManualNumber, which is empty unless a subclass
      // overrides it.
      this._mediaManager.OpenDocument(this.ChecklistServiceManualNumber);
    }

    public bool HasServiceManual
    {
      get
      {
        // Yields false when no media manager was supplied, as with the two-argument constructor.
        return this._mediaManager?.IsDocumentAvailable(this.ChecklistServiceManualNumber) ?? false;
      }
    }

    private void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Only State changes refresh the command, the instruction and CanEdit; other activity
      // properties are ignored here.
      if (e.PropertyName == "State")
      {
        this.ProceedCommand.RaiseCanExecuteChanged();
        this.RaisePropertyChanged("Instruction");
        this.RaisePropertyChanged("CanEdit");
      }
    }

    private void Counter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Any change on any property item re-queries CanProceed, since that can change whether a
      // list has errors.
      this.ProceedCommand.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Runs as async void from the command, so exceptions from Execute are caught here.
    /// </summary>
    private async void Proceed()
    {
      try
      {
        switch (this._activity.State)
        {
          case ModifyMultipleDataState.ReadyToFinish:
          case ModifyMultipleDataState.Error:
          case ModifyMultipleDataState.Ready:
            await this._activity.Execute();
            break;
          // A click during Downloading does nothing.
          case ModifyMultipleDataState.Downloading:
            break;
        }
      }
      catch (ConnectorException)
      {
        // A connector failure is reported as a connection-required event; any other exception is
        // only logged, and the state is left as Execute left it.
        this._eventNotifier.Publish(new ConnectionRequiredEvent());
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
      }
    }
  }

  /// <summary>
  /// DataTemplateSelector for activity ModifyMultipleData
  /// </summary>
  public class ModifyMultipleDataTemplateSelector : DataTemplateSelector
  {
    /// <summary>
    /// Selects the template.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <param name="container">The container.</param>
    /// <returns>The selected template.</returns>
    public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
    {
      // Returns null unless the container is a FrameworkElement and the item is non-null.
      if ((container as System.Windows.FrameworkElement) != null && item != null)
      {
        // The templated parent carries the view model as its DataContext, and that view model's
        // type decides the template.
        System.Windows.FrameworkElement presenter = (container as System.Windows.FrameworkElement).TemplatedParent as System.Windows.FrameworkElement;
        if (presenter != null)
        {
          // The checks run in order and the first matching type wins.
          if (presenter.DataContext is Counters.ResetCounters.ResetCountersBaseActivityViewModel)
          {
            // FindResource throws when the key cannot be found from the container.
            return (container as System.Windows.FrameworkElement).FindResource("ResetCountersTemplate") as System.Windows.DataTemplate;
          }

          if (presenter.DataContext is Counters.SetCounters.SetCountersBaseActivityViewModel ||
              presenter.DataContext is ModuleCounters.ModuleCountersBaseActivityViewModel)
          {
            return (container as System.Windows.FrameworkElement).FindResource("SetCountersTemplate") as System.Windows.DataTemplate;
          }

          if (presenter.DataContext is global::PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceProvider.ServiceProviderActivityViewModel)
          {
            return (container as System.Windows.FrameworkElement).FindResource("ServiceProviderTemplate") as System.Windows.DataTemplate;
          }

          if (presenter.DataContext is global::PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Burette.SetVolume.SetVolumeActivityViewModel)
          {
            return (container as System.Windows.FrameworkElement).FindResource("SetVolumeTemplate") as System.Windows.DataTemplate;
          }

          if (presenter.DataContext is ModuleSerialNumber.ModuleSerialNumberBaseActivityViewModel)
          {
            return (container as System.Windows.FrameworkElement).FindResource("SetModuleSerialNumberTemplate") as System.Windows.DataTemplate;
          }

          if (presenter.DataContext is ModifyModuleData.Workflow.ModifyModuleDataWorkflowBaseActivityViewModel)
          {
            return (container as System.Windows.FrameworkElement).FindResource("SinglePropertyWithDefaultValueDataTemplateTemplate") as System.Windows.DataTemplate;
          }

          // Any other view model under a templated parent gets the general property template.
          return (container as System.Windows.FrameworkElement).FindResource("ModifyPropertiesTemplate") as System.Windows.DataTemplate;
        }
      }

      return null;
    }
  }
}
