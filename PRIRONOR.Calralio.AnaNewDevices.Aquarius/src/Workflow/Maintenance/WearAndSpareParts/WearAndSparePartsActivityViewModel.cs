/*
 * Drives the wear and spare parts screen over the activity's ReplacedParts group. Each
 * ReplacedPartsItem is projected into a ReplacedPartsItemViewModel. The list always keeps at least
 * one row and never grows past ReplacedPartsGroup.MaxItems. Add, delete and proceed commands have
 * their enabled state refreshed by hand after each change. The view model listens to the activity
 * for a new group or changed remarks and to every item for edits, and Proceed hands off to the
 * activity's Finish.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.Properties;
using Prism.Commands;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.WearAndSpareParts
{
   public class WearAndSparePartsActivityViewModel : ValidatableObservableObject, IViewModel
   {
      private readonly WearAndSparePartsActivity _activity;
      public string Name => _activity.Name;
      /// <summary>
      /// Read through on every access, so once the activity replaces the group, every member here
      /// works on the new one.
      /// </summary>
      private ReplacedPartsGroup ReplacedParts => _activity.ReplacedParts;

      public ProjectedObservableCollection<ReplacedPartsItemViewModel, ReplacedPartsItem> ReplacedPartsGroupItems
      {
         get;
         private set;
      } 
      public DelegateCommand AddReplacedPartCommand { get; }
      public DelegateCommand<string> DeleteReplacedPartCommand { get; }
      public DelegateCommand ProceedCommand { get; }

      /// <summary>
      /// False when the group is missing or already holds MaxItems (50) entries.
      /// </summary>
      public bool ShowAddReplacedParts => CanAddReplacedPart() && ReplacedParts != null;

      public WearAndSparePartsActivityViewModel(WearAndSparePartsActivity activity)
      {
         if (activity == null)
         {
            throw new ArgumentNullException(nameof(activity));
         }

         _activity = activity;
         // Commands are created before the group is examined, because AddReplacedPart raises
         // CanExecuteChanged on them.
         AddReplacedPartCommand = new DelegateCommand(AddReplacedPart, CanAddReplacedPart);
         DeleteReplacedPartCommand = new DelegateCommand<string>(DeleteReplacedPart, CanDeleteReplacedPart);
         ProceedCommand = new DelegateCommand(Proceed, CanProceed);

         // Before the activity has been activated ReplacedParts can be null; then no projection is
         // built here, and the one built in _activity_PropertyChanged takes over later.
         var viewData = ReplacedParts;

         if (viewData != null)
         {
            if(viewData.Items.Count > 0)
            {
               foreach (var item in viewData.Items)
               {
                  item.PropertyChanged += _replacedPartsItem_PropertyChanged;
               }
            }
            else
            {
               // An empty group gets one blank row; it is added before the projection is built, so
               // the projection picks it up as an existing item.
               AddReplacedPart();
            }

            // The factory runs for each source item, so every row's validation errors feed into
            // the Proceed check.
            ReplacedPartsGroupItems = new ProjectedObservableCollection<ReplacedPartsItemViewModel, ReplacedPartsItem>(
                                                              viewData.Items, ReplacedPartsItemFactory);
         }

         RegisterProperty<string>(_activity, nameof(_activity.Remarks));
         _activity.PropertyChanged += _activity_PropertyChanged;
      }

      /// <summary>
      /// Any change to a row's validation errors re-queries whether Proceed is allowed.
      /// </summary>
      private void ViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
      {
         ProceedCommand.RaiseCanExecuteChanged();
      }

      private ReplacedPartsItemViewModel ReplacedPartsItemFactory(object arg)
      {
         var item = (ReplacedPartsItem)arg;
         var itemViewModel = new ReplacedPartsItemViewModel(item);
         itemViewModel.ErrorsChanged += ViewModel_ErrorsChanged;

         // A row with no name yet also re-queries Proceed.
         if(string.IsNullOrEmpty(item.PartName))
         {
            ProceedCommand.RaiseCanExecuteChanged();
         }

         return itemViewModel;
      }

      private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // A new group brings new items: a blank row is added when it is empty, otherwise each
         // item's handler is removed and re-added so no item is subscribed twice, and then a fresh
         // projection replaces the old one.
         if (e.PropertyName == nameof(WearAndSparePartsActivity.ReplacedParts))
         {
            var viewData = ReplacedParts;

            if (viewData != null)
            {
               if (viewData.Items.Count == 0)
               {
                  AddReplacedPart();
               }
               else
               {
                  foreach (var item in viewData.Items)
                  {
                     item.PropertyChanged -= _replacedPartsItem_PropertyChanged;
                     item.PropertyChanged += _replacedPartsItem_PropertyChanged;
                  }
               }

               ReplacedPartsGroupItems = new ProjectedObservableCollection<ReplacedPartsItemViewModel, ReplacedPartsItem>(
                                                                 viewData.Items, ReplacedPartsItemFactory);
            }

            // Both notices are raised even when the new group is null, so the add button hides and
            // the list binding refreshes.
            RaisePropertyChanged(nameof(ReplacedPartsGroupItems));
            RaisePropertyChanged(nameof(ShowAddReplacedParts));
         }

         // An empty property name means all properties changed, so Remarks is refreshed then as
         // well.
         if (e.PropertyName == nameof(WearAndSparePartsActivity.Remarks) || string.Empty == e.PropertyName)
         {
            RaisePropertyChanged(nameof(Remarks));
         }
      }

      /// <summary>
      /// Registered against the activity's Remarks in the constructor; after each set, Proceed is
      /// re-queried so any validation error on the remarks can block it.
      /// </summary>
      public string Remarks
      {
         get => GetProperty<string>();
         set
         {
            SetProperty(value);
            RaisePropertyChanged(nameof(Remarks));
            ProceedCommand.RaiseCanExecuteChanged();
         }
      }

      public Instruction Instruction => new Instruction(AquariusText.WearAndSparePartsInstruction);

      /// <summary>
      /// Finish filters the list, writes the report entry and raises completion.
      /// </summary>
      private async void Proceed()
      {
         await _activity.Finish();
      }

      private bool CanProceed()
      {
          // With no projection yet, the null-conditional gives null, which counts as no row
          // errors; remarks errors still block.
          return !HasErrors && ReplacedPartsGroupItems?.Any(item => item.HasErrors) != true;
      }

      public string ProceedLabel => Text.Finish;

      #region ReplacedParts

      /// <summary>
      /// The group must be non-null; the new item is hooked up for the paired-field clearing, then
      /// add, delete and the add button's visibility are refreshed since the count changed.
      /// </summary>
      private void AddReplacedPart()
      {
         var observablePart = ReplacedParts.AddItem_Get();
         observablePart.PropertyChanged += _replacedPartsItem_PropertyChanged;
         AddReplacedPartCommand.RaiseCanExecuteChanged();
         RaisePropertyChanged(nameof(ShowAddReplacedParts));
         DeleteReplacedPartCommand.RaiseCanExecuteChanged();
      }

      private bool CanAddReplacedPart()
      {
         if (ReplacedParts == null)
         {
            return false;
         }

         // With 49 items a row can still be added; at 50 it cannot.
         return ReplacedParts.Items.Count < ReplacedPartsGroup.MaxItems;
      }

      private void DeleteReplacedPart(string id)
      {
         var items = ReplacedParts.Items;

         if (items != null)
         {
            // Single throws unless exactly one row has this id; the handler is detached before
            // removal so the removed item no longer triggers the paired-field logic.
            var part = ReplacedPartsGroupItems.Single(i => i.Id == id).SettingsItem;
            part.PropertyChanged -= _replacedPartsItem_PropertyChanged;
            items.Remove(part);
         }

         ProceedCommand.RaiseCanExecuteChanged();
         DeleteReplacedPartCommand.RaiseCanExecuteChanged();
         AddReplacedPartCommand.RaiseCanExecuteChanged();
         RaisePropertyChanged(nameof(ShowAddReplacedParts));
      }

      private bool CanDeleteReplacedPart(string id)
      {
         // Delete is disabled while only one item is left, so this command never empties the list.
         return ReplacedParts.Items.Count > 1;
      }

      private void _replacedPartsItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Used to delete both textfiles when one is empty
         var item = (ReplacedPartsItem)sender;
         // The matching row is found so the write below goes through the row's view model instead
         // of the item directly.
         var itemViewModel = ReplacedPartsGroupItems.Single(i => i.SettingsItem == sender);

         switch (e.PropertyName)
         {
            case nameof(ReplacedPartsItem.PartName):
               // When a name changes and the number is empty, the number is written as an empty
               // string, which brings the item's both-fields rule to bear on the number; if the
               // name is filled, the PartNumber setter rejects that empty value.
               if(string.IsNullOrEmpty(item.PartNumber))
               {
                  itemViewModel.PartNumber = "";
               }

               break;

            case nameof(ReplacedPartsItem.PartNumber):
               // The mirror case: a number changed while the name is empty makes the name go
               // through the same rule.
               if (string.IsNullOrEmpty(item.PartName))
               {
                  itemViewModel.PartName = "";
               }

               break;
         }
      }

      #endregion
   }
}
