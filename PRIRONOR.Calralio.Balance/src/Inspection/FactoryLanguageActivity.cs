/*
 * Loads the balance's supported languages and its current factory language when the activity
 * starts, then lets the user pick one. On Finish, a changed choice is written back to the balance
 * and logged as a record. HasUnsavedData compares the pick with the language loaded at start.
 * State goes from Editing to Downloading to Finished, or to Error if the write fails. With no
 * change, it goes straight to Finished.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Connector;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    public class FactoryLanguageActivity : BaseActivity
    {
        protected readonly IBalance _balance;
        private readonly IRecordService _recordService;

        /// <summary>
        /// Baseline for HasUnsavedData. It is assigned only in OnActivateAsync, from the balance's
        /// current factory language.
        /// </summary>
        private IEnumerable<Language> _supportedLanguages;
        private Language _savedLanguage;

        public override string Name => Text.FactoryLanguageTitle;

        public FactoryLanguageState State
        {
            get { return _state; }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        private FactoryLanguageState _state = FactoryLanguageState.Editing;

        public IEnumerable<Language> SupportedLanguages
        {
            get => _supportedLanguages;
            private set
            {
                if (!Equals(_supportedLanguages, value))
                {
                    _supportedLanguages = value;
                    RaisePropertyChanged(nameof(SupportedLanguages));
                    RaisePropertyChanged(nameof(HasUnsavedData));
                }
            }
        }

        public Language SelectedLanguage { get; set; }

        public FactoryLanguageActivity(IBalance balance, IRecordService recordService)
        {
            _balance = balance;
            _recordService = recordService;
        }

        /// <summary>
        /// Languages are fetched before the saved language. SelectedLanguage is then set to the
        /// saved language, so HasUnsavedData starts false. A ConnectorException becomes
        /// ConnectionRequiredException. Any other failure is rethrown with the busy instruction
        /// text as its message and the original exception kept as the inner one.
        /// </summary>
        protected override async Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                SupportedLanguages = await _balance.GetSupportedLanguagesAsync(cancellationToken);
                _savedLanguage = await _balance.GetFactoryLanguageAsync(cancellationToken);
                SelectedLanguage = _savedLanguage;
            }
            catch (ConnectorException)
            {
                throw new ConnectionRequiredException();
            }
            catch (Exception e)
            {
                throw new Exception(Text.InstrumentBusyInstruction, e);
            }
        }

        public async Task Finish()
        {
            // When the pick equals the loaded language, nothing is written or recorded, but the
            // activity still finishes with Success.
            if (HasUnsavedData)
            {
                State = FactoryLanguageState.Downloading;
                try
                {
                    // The write uses this activity's own CancellationTokenSource, not a token
                    // passed in by a caller.
                    CurrentTask = _balance.SetFactoryLanguageAsync(SelectedLanguage, CancellationTokenSource.Token);
                    await CurrentTask;

                    // The record is written only after the balance accepted the language. If the
                    // write throws, control jumps to the catch and no record is made.
                    _recordService.StartRecord(GetType().FullName);
                    FormattedResult formattedResult = new FormattedResult();
                    formattedResult.AppendTitle(new Title { Key = "Balance:Data"});
                    formattedResult.AppendParameter(new Parameter { Key = "Balance:DefaultLanguage", Value = SelectedLanguage.Name });
                    _recordService.AppendPart(formattedResult);
                    _recordService.FinishRecord(null);
                }
                catch (Exception)
                {
                    // Error is set before rethrowing, so the UI sees the failed state and the
                    // caller still gets the exception. Result and Completed are then skipped.
                    State = FactoryLanguageState.Error;
                    throw;
                }
            }

            Result = ExecutorResult.Success;
            State = FactoryLanguageState.Finished;
            RaiseCompleted();
        }

        /// <summary>
        /// object.Equals treats two nulls as equal and otherwise defers to Language's own Equals,
        /// so that type decides whether two instances match.
        /// </summary>
        public override bool HasUnsavedData => !Equals(_savedLanguage, SelectedLanguage);
    }
}
