/*
 * Chooses the WPF data template for a history detail entry by testing its runtime type against a
 * fixed list of record types. Each type maps to a resource key looked up from the container
 * element upward through the resource tree.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.History
{
	public class HistoryItemDataTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// The checks run top to bottom and the first match wins, so an item whose type derives
		/// from a type tested earlier gets the earlier type's template. Null is returned when the
		/// container is not a FrameworkElement, the item is null or no listed type matches, and WPF
		/// then falls back to its default presentation.
		/// </summary>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// FindResource is only available on FrameworkElement, which is why the container is
			// cast before any lookup.
			FrameworkElement element = container as FrameworkElement;

			if (element != null && item != null)
			{
				// FindResource throws when the key is missing from every reachable dictionary, so
				// each key here must be defined in the view's or the application's resources.
				if (item is ModuleNameSerialNumberParameter)
					return element.FindResource("ModuleNameSerialNumberParameterItemTemplate") as DataTemplate;
				if (item is Title)
					return element.FindResource("TitleItemTemplate") as DataTemplate;
				if (item is TitleWithValue)
					return element.FindResource("TitleWithValueItemTemplate") as DataTemplate;
				if (item is Parameter)
					return element.FindResource("ParameterItemTemplate") as DataTemplate;
				if (item is Parameter2)
					return element.FindResource("Parameter2ItemTemplate") as DataTemplate;
				if (item is ParameterWithFixedWidth)
					return element.FindResource("ParameterWithFixedWidthItemTemplate") as DataTemplate;
				if (item is ChecklistParameter)
					return element.FindResource("ChecklistParameterItemTemplate") as DataTemplate;
				if (item is ChecklistSingleColumnParameter)
					return element.FindResource("ChecklistSingleColumnParameterItemTemplate") as DataTemplate;
				if (item is ChecklistWithAdditionalTextParameter)
					return element.FindResource("ChecklistWithAdditionalTextParameterItemTemplate") as DataTemplate;
				if (item is ChecklistWithAdditionalTextParameterHeader)
					return element.FindResource("ChecklistWithAdditionalTextParameterHeaderTemplate") as DataTemplate;
				if (item is MultipleValuesParameter)
					return element.FindResource("MultipleValuesParameterItemTemplate") as DataTemplate;
				if (item is TableHeader)
					return element.FindResource("TableHeaderItemTemplate") as DataTemplate;
				if (item is TableRow)
					return element.FindResource("TableRowItemTemplate") as DataTemplate;
				if (item is TableHeader2)
					return element.FindResource("TableHeader2ItemTemplate") as DataTemplate;
				if (item is TableRow2)
					return element.FindResource("TableRow2ItemTemplate") as DataTemplate;
				if (item is TableHeader3)
					return element.FindResource("TableHeader3ItemTemplate") as DataTemplate;
				if (item is TableRow3)
					return element.FindResource("TableRow3ItemTemplate") as DataTemplate;
				// The BigTextWide header is tested before the BigText header and the plain
				// fixed-equal-width header, so any derivation among these three resolves to the
				// most specific template first.
				if (item is TableHeaderFixedEqualWidthBigTextWide)
					return element.FindResource("TableHeaderFixedEqualWidthBigTextWideItemTemplate") as DataTemplate;
				if (item is TableHeaderFixedEqualWidthBigText)
					return element.FindResource("TableHeaderFixedEqualWidthBigTextItemTemplate") as DataTemplate;
				if (item is TableHeaderFixedEqualWidth)
					return element.FindResource("TableHeaderFixedEqualWidthItemTemplate") as DataTemplate;
				if (item is TableRowFixedEqualWidth)
					return element.FindResource("TableRowFixedEqualWidthItemTemplate") as DataTemplate;
				if (item is TableHeaderRptAba)
					return element.FindResource("TableHeaderRptAbaItemTemplate") as DataTemplate;
				if (item is TableRowRptAba)
					return element.FindResource("TableRowRptAbaItemTemplate") as DataTemplate;
				if (item is TableHeaderRptAbaComb)
					return element.FindResource("TableHeaderRptAbaCombItemTemplate") as DataTemplate;
				if (item is TableRowRptAbaComb)
					return element.FindResource("TableRowRptAbaCombItemTemplate") as DataTemplate;
				if (item is TableHeaderWeighingSettingsReport)
					return element.FindResource("TableHeaderWeighingSettingsReportItemTemplate") as DataTemplate;
				if (item is TableRowWeighingSettingsReport)
					return element.FindResource("TableRowWeighingSettingsReportItemTemplate") as DataTemplate;
				if (item is TableHeaderMcLinDiff)
					return element.FindResource("TableHeaderMcLinDiffItemTemplate") as DataTemplate;
				if (item is TableRowMcLinDiff)
					return element.FindResource("TableRowMcLinDiffItemTemplate") as DataTemplate;
				if (item is TableHeaderLinDiff)
					return element.FindResource("TableHeaderLinDiffItemTemplate") as DataTemplate;
				if (item is TableRowLinDiff)
					return element.FindResource("TableRowLinDiffItemTemplate") as DataTemplate;
			}

			// Reached for unmatched types as well as for a missing container or item.
			return null;
		}
	}
}
