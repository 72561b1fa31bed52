/*
 * Backs a settings dialog shown through a Prism interaction request, where the user picks a UI
 * language. The constructor scans the subfolders of the application base directory, turns each one
 * holding satellite resources into a culture entry, and preselects the entry matching the saved
 * Language setting. Save-and-close writes the chosen culture name back to the settings before
 * calling FinishInteraction, which the interaction host must assign before either command runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIRONOR.Calralio.Shell.Properties;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.Shell
{
    public class SettingsViewModel : ObservableObject, INotification, IInteractionRequestAware
    {
        public DelegateCommand SaveAndCloseCommand { get; }
        public DelegateCommand CloseCommand { get; }

        private readonly List<Tuple<string, string>> _supportedLanguages = new List<Tuple<string, string>>();

        public IEnumerable<Tuple<string, string>> SupportedLanguages => _supportedLanguages;

        private Tuple<string, string> _selectedLanguage;

        public Tuple<string, string> SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                _selectedLanguage = value;
                RaisePropertyChanged(nameof(SelectedLanguage));
            }
        }

        public SettingsViewModel()
        {
            SaveAndCloseCommand = new DelegateCommand(SaveAndClose);
            CloseCommand = new DelegateCommand(Close);

            foreach (var directory in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory))
            {
                try
                {
                    // A folder counts as a language only if it holds a file ending in
                    // resources.dll.
                    if (Directory.GetFiles(directory).Any(file => file.EndsWith("resources.dll")) == false)
                        continue;

                    var i = new DirectoryInfo(directory).Name;
                    // GetCultureInfo throws for a folder name that is not a culture name, and the
                    // empty catch below drops that folder silently.
                    var language = System.Globalization.CultureInfo.GetCultureInfo(i);
                    // Item1 is the native name with its first letter capitalized, for display;
                    // Item2 is the folder name, which is what gets saved.
                    _supportedLanguages.Add(new Tuple<string, string>(
                        char.ToUpper(language.NativeName[0]) + language.NativeName.Substring(1), i));
                }
                catch { }
            }

            // SingleOrDefault gives null when no entry matches the saved value, so nothing is
            // selected.
            SelectedLanguage = _supportedLanguages.SingleOrDefault(language => language.Item2 == Settings.Default.Language);
        }

        private void SaveAndClose()
        {
            // With nothing selected, the saved language stays unchanged but the dialog still
            // closes.
            if (SelectedLanguage != null)
            {
                Settings.Default.Language = SelectedLanguage.Item2;
                Settings.Default.Save();
            }

            FinishInteraction();
        }

        private void Close()
        {
            FinishInteraction();
        }

        /// <summary>
        /// The view model is its own notification, so assignments from the interaction host are
        /// ignored.
        /// </summary>
        public INotification Notification { get => this; set { } }
        public string Title { get; set; } = LarsText.UserSettings;
        public object Content { get; set; } = "Settings";
        public Action FinishInteraction { get; set; }
    }
}
