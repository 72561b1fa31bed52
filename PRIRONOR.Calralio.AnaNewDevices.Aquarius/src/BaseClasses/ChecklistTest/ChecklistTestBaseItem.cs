/*
 * Base for one test line of an Aquarius checklist, tying a test type to a set of selectable result
 * options. The checked option stands for the test's result. SetResult checks options, ResetTest
 * clears them and restores the default text, and Result reads back the first checked option.
 * ErrorText starts as the Mandatory or Optional label and raises PropertyChanged only when its
 * value actually changes.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public abstract class ChecklistTestBaseItem : ChecklistItemBase, IChecklistTestItem
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Ctrs

        public ChecklistTestBaseItem(string identifier, AquariusTest testType, string index,
                                     IChecklistItemOption[] options, bool isEditable, bool isMandatory,IModuleData moduleData)
             :base(index, identifier, EnumToTranslatableKey.GetKey(testType), options, isEditable)
        {
            TestType = testType;
            // The display name is translated once, at construction, from the same key passed to
            // the base class.
            TestName = LocalizationManager.Translate(EnumToTranslatableKey.GetKey(TestType));
            IsMandatory = isMandatory;
            // Sets the initial Mandatory or Optional label; no handler can be attached yet, so the
            // change event reaches no one.
            ResetErrorText();
            ModuleData = moduleData;
        }

        /// <summary>
        /// Copies test type, index and editability from an existing item but takes the mandatory
        /// flag and module data from the caller.
        /// </summary>
        public ChecklistTestBaseItem(string identifier, IChecklistTestItem checklistTestItem,
                                     IChecklistItemOption[] options, bool isMandatory,IModuleData moduleData)
            : this(identifier,checklistTestItem.TestType, checklistTestItem.Index,
                   options,checklistTestItem.IsEditable,isMandatory,moduleData)
        {
        }

        #endregion

        #region Properties

        public string MethodName => AquariusConstants.MethodName[TestType];

        public string TestName { get; }

        public AquariusTest TestType { get; }

        private string _errorText;

        public bool IsMandatory { get; }

        public IModuleData ModuleData { get; }

        public ExecutorResult Result
        {
            get
            {
                ExecutorResult returnResult = ExecutorResult.Failure;
                // Only the first checked option counts; with none checked the result is Failure.
                var item = Options.FirstOrDefault(x => x.IsChecked);
                if (item != null)
                {
                    returnResult = item.RelatedResult;
                }
                return returnResult;
            }
        }

        public string ErrorText
        {
            get => _errorText;
            set
            {
                if (value != _errorText)
                {
                    _errorText = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion


        #region Public Methods


        public void SetResult(ExecutorResult result)
        {
            // Checks every option tied to the result without unchecking others, so after two calls
            // with different results two options can be checked and Result returns whichever comes
            // first.
            foreach (var option in Options)
            {
                if (option.RelatedResult == result)
                {
                    option.IsChecked = true;
                }
            }
        }

        public void SetErrorText(string text)
        {
            ErrorText = text;
        }

        public void ResetTest()
        {
            foreach (var option in Options)
            {
                option.IsChecked = false;
            }
            // After clearing, the options tied to Failure are checked again, so a reset test reads
            // as Failure rather than as having no result.
            SetResult(ExecutorResult.Failure);
            ResetErrorText();
        }

        private void ResetErrorText()
        {
            ErrorText = IsMandatory 
                ? AquariusText.Mandatory 
                : AquariusText.Optional;
        }
        #endregion

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaiseAllPropertiesChanged()
        {
            // A null property name tells WPF bindings that all properties of the object changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
