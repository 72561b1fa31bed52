/*
 * Presents a service date step. It mirrors the activity's last and next service dates as validated
 * properties, chooses the instruction from the activity's state and error state, and calls the
 * activity's Finish when the user proceeds. Validation changes and activity state changes both
 * re-evaluate Proceed, which requires no errors and the ready state. A connector failure during
 * Finish publishes a connection-required event; other failures are only logged.
 */
namespace PRIRONOR.Calralio.Ana.pHMeter.Inspection
{
   using PRIRONOR.Calralio.Ana.Properties;
   using PRIRONOR.Calralio.Balance.Inspection;
   using PRIRONOR.Calralio.Balance.Properties;
   using PRIRONOR.Calralio.Connector;
   using PRIRONOR.Calralio.Logging;
   using PRIRONOR.Calralio.Style.Controls;
   using Prism.Commands;
   using System;
   using System.ComponentModel;

   public class ServiceDateActivityViewModel : ValidatableObservableObject, IViewModel
   {
      private static readonly ILogger Logger = new Logger();

      private readonly ServiceDateActivity _activity;

      private readonly IEventNotifier _eventNotifier;

      public ServiceDateActivityViewModel(ServiceDateActivity activity, IEventNotifier eventNotifier)
      {
         if (activity == null)
         {
            throw new ArgumentNullException(nameof(activity));
         }

         if (eventNotifier == null)
         {
            throw new ArgumentNullException(nameof(eventNotifier));
         }

         this._activity = activity;
         this._eventNotifier = eventNotifier;

         ErrorsChanged += ServiceDateActivityViewModel_ErrorsChanged;
         this._activity.PropertyChanged += this._activity_PropertyChanged;

         // Ties the activity's LastServiceDate and NextServiceDate to this model's same-named
         // properties, which read and write them through GetProperty and SetProperty.
         RegisterProperty<DateTime>(this._activity, nameof(ServiceDateActivity.LastServiceDate));
         RegisterProperty<DateTime>(this._activity, nameof(ServiceDateActivity.NextServiceDate));

         // Declares a dependency between the two date properties, associated with
         // ServiceDateException.
         RegisterPropertyDependency(nameof(LastServiceDate), nameof(NextServiceDate), typeof(ServiceDateException));

         ProceedCommand = new DelegateCommand(this.Proceed, this.CanProceed);
      }

      /// <summary>
      /// Chooses the today-only text when the activity has no next service date.
      /// </summary>
      protected virtual string ServiceDateInstruction
      {
         get
         {
            if (!this.HasNextServiceDate)
            {
               return Text.ServiceDateTodayOnlyInstruction;
            }

            return Text.ServiceDateInstruction;
         }
      }

      public string Name => this._activity.Name;

      public ServiceDateActivityState ServiceDateActivityState => this._activity.State;

      public bool HasNextServiceDate => this._activity.HasNextServiceDate;

      /// <summary>
      /// Built fresh on each read from State and ErrorState. In ReadyState a date error gives a
      /// warning naming the invalid date, and otherwise the normal instruction appears. In
      /// ErrorState a date error gives a generic invalid date warning, and any other error gives
      /// the instrument-busy warning. States not handled give an empty instruction.
      /// </summary>
      public virtual Instruction Instruction
      {
         get
         {
            switch (this._activity.State)
            {
               case ServiceDateActivityState.IdleState:
                  return new Instruction(string.Empty);

               case ServiceDateActivityState.ReadyState:
                  {
                     if (this._activity.ErrorState == ServiceDateErrorState.InvalidLastServiceDate)
                     {
                        return new Instruction(AnaText.InvalidTodayServiceDate, InstructionCharacter.Warning);
                     }
                     else if (this._activity.ErrorState == ServiceDateErrorState.InvalidNextServiceDate)
                     {
                        return new Instruction(AnaText.InvalidNextServiceDate, InstructionCharacter.Warning);
                     }
                     else
                     {
                        return new Instruction(this.ServiceDateInstruction, Text.ServiceDateSubinstruction);
                     }
                  }

               case ServiceDateActivityState.LoadDateState:
                  return new Instruction(Text.DownloadingDataInstruction, Text.PleaseWait);

               case ServiceDateActivityState.SwitchingMode:
                  return new Instruction(Text.SwitchingToUserModeInstruction);

               case ServiceDateActivityState.ErrorState:
                  {
                     if (this._activity.ErrorState == ServiceDateErrorState.InvalidLastServiceDate || 
                        this._activity.ErrorState == ServiceDateErrorState.InvalidNextServiceDate)
                     {
                        return new Instruction(Text.InvalidDate, InstructionCharacter.Warning);
                     }
                     else
                     {
                        return new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.Warning);
                     }
                  }
            }

            return new Instruction(string.Empty);
         }
      }

      public DateTime LastServiceDate
      {
         get
         {
            return this.GetProperty<DateTime>();
         }

         set
         {
            this.SetProperty(value);
         }
      }

      public DateTime NextServiceDate
      {
         get
         {
            return this.GetProperty<DateTime>();
         }

         set
         {
            this.SetProperty(value);
         }
      }

      public DelegateCommand ProceedCommand { get; }

      /// <summary>
      /// Property names are compared as literal strings, so they must match the activity's names. A
      /// state change also re-checks Proceed; a date change only refreshes the instruction, since
      /// the error state it reads can follow the dates.
      /// </summary>
      private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName == "State")
         {
            this.ProceedCommand.RaiseCanExecuteChanged();
            this.RaisePropertyChanged("Instruction");
            this.RaisePropertyChanged("ServiceDateActivityState");
         }

         if (e.PropertyName == "LastServiceDate")
         {
            this.RaisePropertyChanged("Instruction");
         }

         if (e.PropertyName == "NextServiceDate")
         {
            this.RaisePropertyChanged("Instruction");
         }
      }

      /// <summary>
      /// Validation changes re-evaluate CanProceed so Proceed turns off while a date is invalid.
      /// </summary>
      private void ServiceDateActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
      {
         this.ProceedCommand.RaiseCanExecuteChanged();
      }

      /// <summary>
      /// This async void command handler catches every exception: connector failures request a
      /// connection through the event notifier, and all others are logged.
      /// </summary>
      private async void Proceed()
      {
         try
         {
            await this._activity.Finish();
         }
         catch (ConnectorException)
         {
            this._eventNotifier.Publish(new ConnectionRequiredEvent());
         }
         catch (Exception exception)
         {
            Logger.Error(exception);
         }
      }

      private bool CanProceed()
      {
         return !this.HasErrors && this._activity.State == ServiceDateActivityState.ReadyState;
      }
   }
}
