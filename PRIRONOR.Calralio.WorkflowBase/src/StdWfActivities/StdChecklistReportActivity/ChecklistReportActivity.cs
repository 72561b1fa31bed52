/*
 * Writes a checklist activity's results into the customer report as one BinSection laid out as a
 * named table. AddReportBinEntry fixes the order: converter key, then table labels, column
 * mapping, row count and one set of row keys per checklist item, then remark and extra data,
 * before handing the section to the file handler. Each step is virtual, so subclasses can change
 * labels, columns or row contents while keeping that order.
 */
using System.Linq;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.Report;

namespace PRIRONOR.Calralio.WorkflowBase.StdWfActivities.StdChecklistReportActivity
{
    public abstract class ChecklistReportActivity : ChecklistActivity, IReportActivity
    {
        public ChecklistReportActivity(ChecklistActivityState initialState, IRecordService recordService) : base(initialState, recordService)
        {
        }

		/// <summary>
		/// Shared by the column mapping and the row keys, so each mapping entry names the prefix of
		/// its row values.
		/// </summary>
		public const string ChecklistColumnKey_TextKey = "TextKey";
		public const string ChecklistColumnKey_Option = "Option";
		public const string ChecklistColumnKey_Index = "Index";
		public const string ChecklistColumnKey_Identifier = "Identifier";
		public const string ChecklistColumnKey_IsEnabled = "IsEnabled";

		/// <summary>
		/// Checklist is enumerated twice, once to count and once to write rows. Rows are numbered
		/// from 1: with three items NoOfRows is 3 and the keys end in _1, _2 and _3. With no
		/// checklist only NoOfRows 0 is written, without table labels or mapping.
		/// </summary>
		protected override void AddReportBinEntry(ICustomerReportFileHandler CustomerReportFileHandler)
		{
			var BinEntry = new BinSection(this);

			BinEntry.AddKeyValue("BinSectionConverter", "NamedTable", CustomerReportFunctions.Interfaces.EValueType.String);
			
			if (Checklist != null)
			{
				AddTableAttributeToBinEntry(BinEntry);

				AddTableColumnMapping(BinEntry);

				int index = 0;

				BinEntry.AddKeyValue("NoOfRows", Checklist.Count().ToString(), CustomerReportFunctions.Interfaces.EValueType.Int);

				foreach (var item in Checklist)
				{
					index++;
					var PostFix = "_" + index.ToString();

					// BinEntry is passed by ref, so an override that assigns a new section makes
					// later steps and AddDataToFile use that one.
					AddCheckListItemToBinEntry(ref BinEntry, item, PostFix);

				}

			}
			else
			{
				BinEntry.AddKeyValue("NoOfRows", "0", CustomerReportFunctions.Interfaces.EValueType.Int);
			}

			AddRemarkToBinEntry(ref BinEntry);

			AddMoreActivityResultData(ref BinEntry);

			CustomerReportFileHandler.AddDataToFile(BinEntry);
		}

		protected virtual void AddTableAttributeToBinEntry(BinSection BinEntry)
		{
			BinEntry.AddKeyValue("TableLabel", BinEntry.getTitle(), CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableKey", "", CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableColumnLabel_1", "Title1", CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableColumnLabel_2", "Title2", CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableColumnLabel_3", "Title3", CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableColumnLabel_4", "Title4", CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableColumnLabel_5", "Title5", CustomerReportFunctions.Interfaces.EValueType.String);
		}

		/// <summary>
		/// Writes seven keys per row, each suffixed with PostFix; row label and key are left empty,
		/// IsEditable is stored as its bool string, and TextKey is typed Text rather than String.
		/// </summary>
		protected virtual void AddCheckListItemToBinEntry(ref BinSection BinEntry, IChecklistItem item, string PostFix)
		{
			BinEntry.AddKeyValue("RowLabel" + PostFix, "", CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("RowKey" + PostFix, "", CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue(ChecklistColumnKey_Index + PostFix, item.Index, CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue(ChecklistColumnKey_Identifier + PostFix, item.Identifier, CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue(ChecklistColumnKey_TextKey + PostFix, item.TextKey, CustomerReportFunctions.Interfaces.EValueType.Text);
			BinEntry.AddKeyValue(ChecklistColumnKey_Option + PostFix, GetSelectedOptionAsString(item), CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue(ChecklistColumnKey_IsEnabled + PostFix, item.IsEditable.ToString(), CustomerReportFunctions.Interfaces.EValueType.String);
		}
		/// <summary>
		/// Column n reads row values under the key named here, so mapping key 1 pointing to TextKey
		/// fills the first column from TextKey_1, TextKey_2 and so on.
		/// </summary>
		protected virtual void AddTableColumnMapping(BinSection BinEntry)
		{
			BinEntry.AddKeyValue("TableColumnMappingKey_1", ChecklistColumnKey_TextKey, CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableColumnMappingKey_2", ChecklistColumnKey_Option, CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableColumnMappingKey_3", ChecklistColumnKey_Index, CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableColumnMappingKey_4", ChecklistColumnKey_Identifier, CustomerReportFunctions.Interfaces.EValueType.String);
			BinEntry.AddKeyValue("TableColumnMappingKey_5", ChecklistColumnKey_IsEnabled, CustomerReportFunctions.Interfaces.EValueType.String);
		}

		protected virtual void AddRemarkToBinEntry(ref BinSection BinEntry)
		{
			BinEntry.AddKeyValue("Remark", Remark, CustomerReportFunctions.Interfaces.EValueType.String);
		}

		/// <summary>
		/// The base writes only AdditionalActivityData with value 0; overrides can add further
		/// keys.
		/// </summary>
		protected virtual void AddMoreActivityResultData(ref BinSection BinEntry)
		{
			BinEntry.AddKeyValue("AdditionalActivityData", "0", CustomerReportFunctions.Interfaces.EValueType.Int);
		}

		/// <summary>
		/// Returns the name of the first checked option only; later checked options are ignored,
		/// and an item with none checked gives an empty string.
		/// </summary>
		protected virtual string GetSelectedOptionAsString(IChecklistItem item)
		{
			var result = "";

			foreach (var itemOption in item.Options)
			{
				if (itemOption.IsChecked)
				{
					result += itemOption.Name;

					return result;
				}
			}


			return result;
		}
	}
}
