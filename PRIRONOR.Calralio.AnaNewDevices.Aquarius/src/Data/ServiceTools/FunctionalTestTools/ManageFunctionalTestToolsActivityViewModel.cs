/*
 * Drives the functional test tools screen. It exposes the activity's data list, a command that
 * opens a service document, and a save-and-close command. It subscribes to the data list's
 * property changes so that the proceed command re-evaluates whether it can run whenever any field
 * changes. The proceed command is enabled only while the activity reports no errors, and running
 * it hands off to the activity's Proceed.
 */
using System.ComponentModel;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.ServiceTools.FunctionalTestTools
{
    public class ManageFunctionalTestToolsActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly ManageFunctionalTestToolsActivity _activity;
        private readonly IMediaManager _mediaManager;

        public string Name => _activity.Name;

        /// <summary>
        /// This is the document key used by both OpenDocument and IsDocumentAvailable.
        /// </summary>
        protected string ChecklistServiceManualNumber => "MaintenancePreparationInstruction";

        public DelegateCommand OpenServiceManualCommand { get; }

        public IFunctionalTestToolsDataList FunctionalTestToolDataList => _activity.FunctionalTestToolDataList;

        public DelegateCommand ProceedCommand { get; }

        public virtual Instruction Instruction => new Instruction(AquariusText.FillFieldsBelow, AquariusText.ClickSaveAndClose);

        public string ProceedLabel => AquariusText.SaveAndClose;

        public ManageFunctionalTestToolsActivityViewModel(ManageFunctionalTestToolsActivity activity, IMediaManager mediaManager)
        {
            // Neither argument is null-checked. The data list must implement
            // INotifyPropertyChanged, or the cast in the subscription throws InvalidCastException.
            _activity = activity;
            _mediaManager = mediaManager;

            ((INotifyPropertyChanged)FunctionalTestToolDataList).PropertyChanged += Data_PropertyChanged;
            OpenServiceManualCommand = new DelegateCommand(OpenServiceManual);
            // CanProceed is queried again only when Data_PropertyChanged raises CanExecuteChanged.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
        }

        private void OpenServiceManual()
        {
            _mediaManager.OpenDocument(ChecklistServiceManualNumber);
        }

        /// <summary>
        /// This is queried on every read rather than cached.
        /// </summary>
        public bool HasServiceManual => _mediaManager.IsDocumentAvailable(ChecklistServiceManualNumber);

        /// <summary>
        /// Every property change, whatever its name, re-evaluates the proceed command.
        /// </summary>
        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        private void Proceed()
        {
            _activity.Proceed();
        }

        private bool CanProceed()
        {
            return !_activity.HasErrors;
        }
    }
}
