/*
 * Shows the activity's temperatures and lets the user read them again or finish the step.
 * Temperature changes on the activity are forwarded as changes of Temperatures. The instruction
 * switches between the cell temperature text and an instrument-busy error, depending on how the
 * last update went.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Inspection.Temperature
{
    /// <summary>
    /// View model of the temperature step: the measured temperatures, a command to read them
    /// again and one to finish.
    /// </summary>
    public abstract class TemperatureBaseActivityViewModel : ObservableObject, IViewModel
    {
        private static readonly ILogger Logger = new Logger();
        private readonly TemperatureBaseActivity _activity;
        /// <summary>
        /// Starts with the cell temperature text, which is shown before any update.
        /// </summary>
        private Instruction _instruction = new Instruction(Text.CellTemperature);

        protected TemperatureBaseActivityViewModel(TemperatureBaseActivity activity)
        {
            _activity = activity ?? throw new ArgumentNullException(nameof(activity));
            _activity.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(TemperatureBaseActivity.Temperatures))
                {
                    RaisePropertyChanged(nameof(Temperatures));
                }
            };
            UpdateCommand = new DelegateCommand(Update);
            // Finishing goes straight to the activity, with no exception handling here.
            ProceedCommand = new DelegateCommand(_activity.Finish);
        }

        public string Name => _activity.Name;

        public IReadOnlyList<decimal> Temperatures => _activity.Temperatures;

        public DelegateCommand UpdateCommand { get; }

        public DelegateCommand ProceedCommand { get; }

        public Instruction Instruction
        {
            get { return _instruction; }
            private set
            {
                _instruction = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Runs as async void for the command, so failures are caught here. An error is logged and
        /// shows the busy error, and a later successful read restores the cell temperature text.
        /// </summary>
        private async void Update()
        {
            try
            {
                await _activity.Update();
                Instruction = new Instruction(Text.CellTemperature);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                Instruction = new Instruction(Text.InstrumentBusyError, Text.InstrumentBusyInstruction, InstructionCharacter.ErrorMessage);
            }
        }
    }
}
