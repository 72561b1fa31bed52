/*
 * Holds the code-behind, view model and template selector for the reference material screen. The
 * view model wraps one activity, exposes its four data sets and ties its own ReferenceMaterialType
 * to the activity's property through RegisterProperty. Its visibility flags are derived from the
 * activity's State, the ActivityFunction and the type. The constructor subscribes to the
 * activity's and every data set's PropertyChanged, and the handlers re-raise the derived
 * properties and command can-execute states so bindings and buttons refresh. Radio buttons in the
 * view set ActivityFunction from their own DataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.TestEquipmentData;
using PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Properties;
using PRIRONOR.Calralio.Style.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Certification.ReferenceMaterialData
{
    /// <summary>
    /// Interaction logic for ReferenceMaterialDataManagementActivityView.xaml
    /// </summary>
    public partial class ReferenceMaterialDataManagementActivityView : ActivityView
    {
        #region Constructors

        public ReferenceMaterialDataManagementActivityView()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // The sender must be a RadioButton whose DataContext is a
            // TestEquipmentManagmentDataFunction, and the view's DataContext must be this view
            // model; otherwise the casts throw.
            RadioButton radioButton = (RadioButton)sender;
            ((ReferenceMaterialDataManagementActivityViewModel)DataContext).ActivityFunction = (TestEquipmentManagmentDataFunction)radioButton.DataContext;
        }

        #endregion
    }

    public class ReferenceMaterialDataManagementActivityViewModel : DataManagementBaseActivityViewModel
    {
        private readonly ReferenceMaterialDataManagementActivity _activity;

        #region Public Properties

        public ReferenceMaterialType ReferenceMaterialType
        {
            get { return GetProperty<ReferenceMaterialType>(); }
            set
            {
                // PropertyChanged is raised again explicitly on every set, even when the value is
                // unchanged.
                SetProperty("ReferenceMaterialType", value);
                RaisePropertyChanged("ReferenceMaterialType");
            }
        }

        public IEnumerable<ReferenceMaterialType> ReferenceMaterialTypeList
        {
            // A new list is built on each read, holding every enum value sorted by underlying
            // value.
            get { return Enum.GetValues(typeof(ReferenceMaterialType)).Cast<ReferenceMaterialType>().ToList(); }
        }

        public DescriptionData DescriptionData
        {
            get { return _activity.DescriptionData; }
        }

        public WavelengthAccuracyData WavelengthAccuracyData
        {
            get { return _activity.WavelengthAccuracyData; }
        }

        public PhotometricAccuracyData PhotometricAccuracyData
        {
            get { return _activity.PhotometricAccuracyData; }
        }

        public StrayLightData StrayLightData
        {
            get { return _activity.StrayLightData; }
        }

        public bool ShowDescriptionTable
        {
            // The description table is shown only while Editing under CreateNew or Edit; in any
            // other state all four table flags are false.
            get { return _activity.State == TestEquipmentDataManagementActivityState.Editing && (ActivityFunction == TestEquipmentManagmentDataFunction.CreateNew || ActivityFunction == TestEquipmentManagmentDataFunction.Edit); }
        }

        public bool ShowWavelengthAccuracyTable
        {
            // The three type flags exclude each other, so at most one measurement table is
            // visible.
            get { return ShowDescriptionTable && ReferenceMaterialType == ReferenceMaterialType.WavelengthAccuracy; }
        }

        public bool ShowPhotometricAccuracyTable
        {
            get { return ShowDescriptionTable && ReferenceMaterialType == ReferenceMaterialType.PhotometricAccuracy; }
        }

        public bool ShowStrayLightTable
        {
            get { return ShowDescriptionTable && ReferenceMaterialType == ReferenceMaterialType.StrayLight; }
        }

        protected override bool DataHasNoErrors
        {
            get
            {
                // Only visible tables count. For example, errors in the photometric set are
                // ignored while the wavelength table is shown.
                return (!ShowDescriptionTable || !DescriptionData.HasErrors) && 
                                                       (!ShowWavelengthAccuracyTable || !WavelengthAccuracyData.HasErrors) &&
                                                       (!ShowPhotometricAccuracyTable || !PhotometricAccuracyData.HasErrors) &&
                                                       (!ShowStrayLightTable || !StrayLightData.HasErrors);
            }
        }

        public override bool ShowNewFileName
        {
            // The Editing check repeats the one inside ShowDescriptionTable, so this is true
            // exactly when the description is shown and has no visible errors.
            get { return ShowDescriptionTable && DataHasNoErrors && _activity.State == TestEquipmentDataManagementActivityState.Editing ; }
        }

        public override Instruction Instruction
        {
            get
            {
                // Custom text exists only for CreateNew while selecting a function or editing;
                // every other combination falls through to the base instruction.
                switch (_activity.State)
                {
                    case TestEquipmentDataManagementActivityState.SelectingFunction:
                        switch (ActivityFunction)
                        {
                            case TestEquipmentManagmentDataFunction.CreateNew:
                                return new Instruction(OsmanthusText.SelectReferenceMaterialTypeInstruction);
                        }
                        break;
                    case TestEquipmentDataManagementActivityState.Editing:
                        switch (ActivityFunction)
                        {
                            case TestEquipmentManagmentDataFunction.CreateNew:
                                return new Instruction(OsmanthusText.CreateNewInstruction, OsmanthusText.ClickSaveAndCloseToSaveFile);
                        }
                        break;
                }
                return base.Instruction;
            }
        }

        #endregion

        #region Constructors

        public ReferenceMaterialDataManagementActivityViewModel(ReferenceMaterialDataManagementActivity activity)
            : base(activity)
        {
            _activity = activity;
            // Registration links this view model's ReferenceMaterialType to the activity's
            // property of the same name.
            RegisterProperty<ReferenceMaterialType>(_activity, "ReferenceMaterialType");
            _activity.PropertyChanged += Activity_PropertyChanged;

            DescriptionData.PropertyChanged += Data_PropertyChanged;
            WavelengthAccuracyData.PropertyChanged += Data_PropertyChanged;
            PhotometricAccuracyData.PropertyChanged += Data_PropertyChanged;
            StrayLightData.PropertyChanged += Data_PropertyChanged;
        }

        #endregion

        #region Event Handling

        private void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // These three names share one refresh. Any new property derived from state,
                // function or type must be added to this list, or its binding will go stale.
                case "State":
                case "ActivityFunction":
                case "ReferenceMaterialType":
                    ProceedCommand.RaiseCanExecuteChanged();
                    ResetCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("Instruction");
                    RaisePropertyChanged("ProceedLabel");
                    RaisePropertyChanged("ShowActivityFunction");
                    RaisePropertyChanged("ShowTestEquipmentSelection");
                    RaisePropertyChanged("ShowDescriptionTable");
                    RaisePropertyChanged("ShowWavelengthAccuracyTable");
                    RaisePropertyChanged("ShowPhotometricAccuracyTable");
                    RaisePropertyChanged("ShowStrayLightTable");
                    RaisePropertyChanged("ShowDialogFileName");
                    RaisePropertyChanged("ShowDialogFolderName");
                    RaisePropertyChanged("FunctionTitleText");
                    RaisePropertyChanged("ShowNewFileName");
                    RaisePropertyChanged("NewFileName");
                    break;
            }
        }

        void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any change in any data set, hidden ones included, refreshes the commands and the
            // file name, because the name is built from description fields.
            ProceedCommand.RaiseCanExecuteChanged();
            ResetCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("NewFileName");
            RaisePropertyChanged("ShowNewFileName");
        }

        #endregion
    }

    /// <summary>
    /// Items of type SinglePhotometricNoiseRmsLimitEnumProperty get the decimal-width template and
    /// all other items the plain enum template. A null item or a container that is not a
    /// FrameworkElement returns null, and FindResource throws if a key is not found up the element
    /// tree.
    /// </summary>
    public class ReferenceMaterialEnumDataTemplateSelector : DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null && item != null)
            {
                if (item is SinglePhotometricNoiseRmsLimitEnumProperty)
                {
                    return element.FindResource("SingleEnumWidthDecimalPropertyTemplate") as DataTemplate;
                }
                else
                {
                    return element.FindResource("SingleEnumPropertyTemplate") as DataTemplate;
                }
            }
            return null;
        }
    }
}
