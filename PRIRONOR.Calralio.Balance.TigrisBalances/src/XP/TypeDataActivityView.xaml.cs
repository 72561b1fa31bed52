/*
 * Code-behind and view model for the XP type-data screen. The view model exposes the second
 * terminal's model and sets from the activity. A radio-button handler picks the type-data set
 * whose Tdnr matches the clicked button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Balance.BaseClasses.TypeData;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.XP
{
	public partial class TypeDataActivityView
	{
		public TypeDataActivityView()
		{
			InitializeComponent();
		}

		private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
		{
			var radioButton = (RadioButton)sender;
			var model = (TypeDataActivityViewModel)DataContext;

			// A click marks the selection as not coming from the list.
			model.IsTypeDataSetFromList = false;

			// The main sets are searched first, then the terminal sets, then the other-terminal
			// sets. If a Tdnr occurs in more than one array, the earliest array wins.
			if (model.MainTypeDataSets != null && model.MainTypeDataSets.Any(o => o.Tdnr == (Tdnr)radioButton.DataContext))
			{
				model.SelectedTypeDataSet = model.MainTypeDataSets.First(o => o.Tdnr == (Tdnr)radioButton.DataContext);
			}
			else if (model.TerminalTypeDataSets != null && model.TerminalTypeDataSets.Any(o => o.Tdnr == (Tdnr)radioButton.DataContext))
			{
				model.SelectedTypeDataSet = model.TerminalTypeDataSets.First(o => o.Tdnr == (Tdnr)radioButton.DataContext);
			}
			else if (model.OtherTerminalTypeDataSets != null)
			{
				model.SelectedTypeDataSet = model.OtherTerminalTypeDataSets.First(o => o.Tdnr == (Tdnr)radioButton.DataContext);
			}
			
		}
	}

	public class TypeDataActivityViewModel : TypeDataBaseActivityViewModel
	{
		private readonly TypeDataActivity _activity;

		public BalanceModel OtherTerminalModel => _activity.OtherTerminalModel;

		public TypeDataSet[] OtherTerminalTypeDataSets => _activity.OtherTerminalTypeDataSets;

		public bool HasOtherTerminalTypeDataSets => _activity.OtherTerminalTypeDataSets != null;

		public bool HasNoOtherTerminalTypeDataSets => !HasOtherTerminalTypeDataSets;

		/// <summary>
		/// The title keeps the designation from its first '/' onward, slash included. For example,
		/// designation "AB/C" gives the Terminal text followed by " /C".
		/// </summary>
		public string OtherTerminalTdnrTitle => $"{Properties.Text.Terminal} {OtherTerminalModel?.Designation.Substring(OtherTerminalModel.Designation.IndexOf('/'))}";

		public TypeDataActivityViewModel(TypeDataActivity activity, IMediaManager mediaManager)
			: base(activity, mediaManager)
		{
			if (activity == null)
			{
				throw new ArgumentNullException(nameof(activity));
			}

			_activity = activity;
		}
	}
}
