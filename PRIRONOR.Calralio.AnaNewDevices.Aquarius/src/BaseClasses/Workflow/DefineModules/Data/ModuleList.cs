/*
 * Groups the modules of one module type into a list that checks itself. It listens to each
 * module's change notifications, recomputes whether a required selection is missing, and passes
 * the change on under the module's own property name.
 */
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data
{
    public class ModuleList : ValidatableObservableObject, IModuleList
    {
        public ModuleType ModuleType { get; }
        public IEnumerable<IAquariusModule> Items { get; }
        public bool IsVisible { get; set; } = true;

        public string Identifier { get; }
        public string Name { get; }
        /// <summary>
        /// Only the Burette and dSens types allow several selections in one list.
        /// </summary>
        public bool MultipleSelection => ModuleType == ModuleType.Burette || ModuleType == ModuleType.dSens;
        public bool IsMandatory { get; }
        /// <summary>
        /// True only when the list is shown, mandatory and has no selected item; an empty mandatory
        /// list also counts as an error, since All is true on no elements.
        /// </summary>
        public bool ItemsHaveErrors => IsVisible && IsMandatory && Items.All(x => !x.IsSelected);
        public string WorkFlowOptions => IsMandatory ? AquariusText.Mandatory : AquariusText.Optional;
        public bool HasItems => Items.Any();

        public ModuleList(ModuleType moduleType, IEnumerable<IAquariusModule> items, bool isMandatory)
        {
            ModuleType = moduleType;
            Items = items;
            IsMandatory = isMandatory;
            Identifier = ModuleType.ToString();
            Name = AquariusTableHelper.GetEnumStringName(moduleType);
            foreach (var item in Items)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The error state is refreshed before the notification is forwarded, so listeners
            // reacting to the change see the updated error for Items.
            VerifyErrors();
            RaisePropertyChanged(e.PropertyName);
        }

        public void VerifyErrors()
        {
            if (ItemsHaveErrors)
            {
                SetError(nameof(Items), AquariusText.MandatoryItemsNeedToBeSelected);
            }
            else
            {
                ClearError(nameof(Items));
            }
        }
    }
}
