/*
 * Describes one runnable checklist test: its test type, method and test names, whether it is
 * mandatory, and its target module. Result and error text are written in through SetResult and
 * SetErrorText and cleared with ResetTest.
 */
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using System.ComponentModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest
{
    public interface IChecklistTestItem : IChecklistItem, INotifyPropertyChanged
    {
        string MethodName { get; }
        string TestName { get; }
        bool IsMandatory { get; }
        AquariusTest TestType { get; }
        IModuleData ModuleData { get; }
        string ErrorText { get; }
        void SetResult(ExecutorResult result);
        void SetErrorText(string text);
        void ResetTest();
        ExecutorResult Result { get; }
    }
}
