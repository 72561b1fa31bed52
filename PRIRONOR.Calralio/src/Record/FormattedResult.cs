/*
 * Holds an ordered list of report items (titles, parameters, checklist entries, table headers and
 * table rows) and rebuilds such a list from XML. Deserialize walks the XML forward-only and
 * matches each start element by its name. It then hands the shared reader to a private helper,
 * which reads that element's Key, KeyAdditional, Value, Keys or Values children and returns a
 * filled item. The item is appended through the matching Append overload, so items keep the order
 * in which their elements occur in the XML. Keys and header texts pass through
 * LocalizationManager.Translate, while many values go through TranslateString, which keeps the raw
 * text when Translate throws ArgumentException. Each helper leaves the reader partway through its
 * element, and the main loop carries on reading from that position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using PRIRONOR.Calralio.Localization;

// ReSharper disable CheckNamespace

namespace PRIRONOR.Calralio.Record
// ReSharper restore CheckNamespace
{
	/// <summary>
	/// The only state is the item list; every Append overload adds its argument to the end of that
	/// list unchanged, so the overloads differ only in which item type they accept.
	/// </summary>
	public class FormattedResult
	{
		/// <summary>
		/// Typed as object so one list can hold every item kind in append order; code reading Items
		/// tells the kinds apart by their runtime type.
		/// </summary>
		private readonly IList<object> _items = new List<object>();

		/// <summary>
		/// Exposes the live list as IEnumerable, so callers see items in append order and see later
		/// appends, but cannot add or remove through this property without a cast.
		/// </summary>
		public IEnumerable<object> Items => _items;

		public void AppendTitle(Title title)
		{
			_items.Add(title);
		}

		public void AppendTitle(TitleWithValue title)
		{
			_items.Add(title);
		}

		/// <summary>
		/// Deserialize also routes TranslatableParameter, TranslatableParameterKeyOnly and
		/// ModuleNameSerialNumberParameter items here, because their helpers return them typed as
		/// Parameter; the stored object keeps its runtime type.
		/// </summary>
		public void AppendParameter(Parameter parameter)
		{
			_items.Add(parameter);
		}

		public void AppendParameter(Parameter2 parameter)
		{
			_items.Add(parameter);
		}

		public void AppendParameter(ParameterWithFixedWidth parameter)
		{
			_items.Add(parameter);
		}

		public void AppendParameter(ChecklistParameter parameter)
		{
			_items.Add(parameter);
		}

		public void AppendParameter(ChecklistSingleColumnParameter parameter)
		{
			_items.Add(parameter);
		}

		public void AppendParameter(ChecklistWithAdditionalTextParameter parameter)
		{
			_items.Add(parameter);
		}

		public void AppendParameter(ChecklistWithAdditionalTextParameterHeader parameter)
		{
			_items.Add(parameter);
		}

		/// <summary>
		/// This is the only overload taking multiple-value items, so Deserialize also passes
		/// TranslatableMultipleValuesParameter items here, converted to MultipleValuesParameter.
		/// </summary>
		public void AppendParameters(MultipleValuesParameter multipleValuesParameter)
		{
			_items.Add(multipleValuesParameter);
		}
		
		public void AppendTableHeader(TableHeader tableHeader)
		{
			_items.Add(tableHeader);
		}

		/// <summary>
		/// Also receives TranslatableTableRow items, which DeserializeTranslatableTableRow returns
		/// typed as TableRow.
		/// </summary>
		public void AppendTableRow(TableRow tableRow)
		{
			_items.Add(tableRow);
		}

		public void AppendTableHeader(TableHeader2 tableHeader2)
		{
			_items.Add(tableHeader2);
		}

		public void AppendTableRow(TableRow2 tableRow2)
		{
			_items.Add(tableRow2);
		}

		public void AppendTableHeader(TableHeader3 tableHeader3)
		{
			_items.Add(tableHeader3);
		}

		public void AppendTableRow(TableRow3 tableRow3)
		{
			_items.Add(tableRow3);
		}

		public void AppendTableHeader(TableHeaderFixedEqualWidthBigTextWide tableHeaderFixedEqualWidth)
		{
			_items.Add(tableHeaderFixedEqualWidth);
		}
		
		public void AppendTableHeader(TableHeaderFixedEqualWidthBigText tableHeaderFixedEqualWidth)
		{
			_items.Add(tableHeaderFixedEqualWidth);
		}
		
		public void AppendTableHeader(TableHeaderFixedEqualWidth tableHeaderFixedEqualWidth)
		{
			_items.Add(tableHeaderFixedEqualWidth);
		}

		public void AppendTableRow(TableRowFixedEqualWidth tableRowFixedEqualWidth)
		{
			_items.Add(tableRowFixedEqualWidth);
		}

		public void AppendTableHeader(TableHeaderRptAba tableHeader)
		{
			_items.Add(tableHeader);
		}

		public void AppendTableRow(TableRowRptAba tableRow)
		{
			_items.Add(tableRow);
		}

		public void AppendTableHeader(TableHeaderRptAbaComb tableHeader)
		{
			_items.Add(tableHeader);
		}

		public void AppendTableRow(TableRowRptAbaComb tableRow)
		{
			_items.Add(tableRow);
		}

		public void AppendTableHeader(TableHeaderWeighingSettingsReport tableHeader)
		{
			_items.Add(tableHeader);
		}

		public void AppendTableRow(TableRowWeighingSettingsReport tableRow)
		{
			_items.Add(tableRow);
		}

		public void AppendTableHeader(TableHeaderMcLinDiff tableHeader)
		{
			_items.Add(tableHeader);
		}

		public void AppendTableRow(TableRowMcLinDiff tableRow)
		{
			_items.Add(tableRow);
		}

		public void AppendTableHeader(TableHeaderLinDiff tableHeader)
		{
			_items.Add(tableHeader);
		}

		public void AppendTableRow(TableRowLinDiff tableRow)
		{
			_items.Add(tableRow);
		}

		/// <summary>
		/// Parses xml into a new FormattedResult; text with no recognised element names gives an
		/// empty result, and malformed XML surfaces as the XmlException thrown by XmlReader.
		/// </summary>
		public static FormattedResult Deserialize(string xml)
		{
			var formattedResult = new FormattedResult();

			// Both readers are disposed when parsing ends, including when a helper or Translate
			// throws, in which case no partial result is returned.
			using (var strReader = new StringReader(xml))
			using (var reader = XmlReader.Create(strReader))
			{
				while (reader.Read())
				{
					// IsStartElement moves past whitespace, comments and end tags, so only start
					// elements reach the switch; names not listed there, such as a root element or
					// a child left over after a helper returns, are passed over.
					if (!reader.IsStartElement())
						continue;
					// Matching is on the qualified name and is case-sensitive, so a prefixed or
					// differently cased element is ignored. For example,
					// <Parameter><Key>k</Key><Value>5</Value></Parameter> appends a Parameter
					// whose Key is the translation of k and whose Value is 5.
					switch (reader.Name)
					{
						case "Title":
							formattedResult.AppendTitle(DeserializeTitle(reader));
							break;
						case "TitleWithValue":
							formattedResult.AppendTitle(DeserializeTitleWithValue(reader));
							break;
						case "Parameter":
							formattedResult.AppendParameter(DeserializeParameter(reader));
							break;
						case "Parameter2":
							formattedResult.AppendParameter(DeserializeParameter2(reader));
							break;
						// The translatable and module-name variants are built by their own helpers
						// but appended through the Parameter overload.
						case "TranslatableParameter":
							formattedResult.AppendParameter(DeserializeTranslatableParameter(reader));
							break;
						case "TranslatableParameterKeyOnly":
							formattedResult.AppendParameter(DeserializeTranslatableParameterKeyOnly(reader));
							break;
						case "ModuleNameSerialNumberParameter":
							formattedResult.AppendParameter(DeserializeModuleNameSerialNumberParameter(reader));
							break;
						case "ParameterWithFixedWidth":
							formattedResult.AppendParameter(DeserializeParameterWithFixedWidth(reader));
							break;
						case "ChecklistParameter":
							formattedResult.AppendParameter(DeserializeChecklistParameter(reader));
							break;
						case "ChecklistSingleColumnParameter":
							formattedResult.AppendParameter(DeserializeChecklistSingleColumnParameter(reader));
							break;
						case "ChecklistWithAdditionalTextParameter":
							formattedResult.AppendParameter(DeserializeChecklistWithAdditionalTextParameter(reader));
							break;
						case "ChecklistWithAdditionalTextParameterHeader":
							formattedResult.AppendParameter(DeserializeChecklistWithAdditionalTextParameterHeader(reader));
							break;
						case "MultipleValuesParameter":
							formattedResult.AppendParameters(DeserializeParameters(reader));
							break;
						// The translatable multi-value item is appended through the
						// MultipleValuesParameter overload.
						case "TranslatableMultipleValuesParameter":
							formattedResult.AppendParameters(DeserializeTranslatableParameters(reader));
							break;
						case "TableHeader":
							formattedResult.AppendTableHeader(DeserializeTableHeader(reader));
							break;
						case "TableHeader2":
							formattedResult.AppendTableHeader(DeserializeTableHeader2(reader));
							break;
						case "TableHeader3":
							formattedResult.AppendTableHeader(DeserializeTableHeader3(reader));
							break;
						case "TableHeaderFixedEqualWidthBigTextWide":
							formattedResult.AppendTableHeader(DeserializeTableHeaderFixedEqualWidthBigTextWide(reader));
							break;
						case "TableHeaderFixedEqualWidthBigText":
							formattedResult.AppendTableHeader(DeserializeTableHeaderFixedEqualWidthBigText(reader));
							break;
						case "TableHeaderFixedEqualWidth":
							formattedResult.AppendTableHeader(DeserializeTableHeaderFixedEqualWidth(reader));
							break;
						case "TableHeaderRptAba":
							formattedResult.AppendTableHeader(DeserializeTableHeaderRptAba(reader));
							break;
						case "TableHeaderRptAbaComb":
							formattedResult.AppendTableHeader(DeserializeTableHeaderRptAbaComb(reader));
							break;
						case "TableHeaderWeighingSettingsReport":
							formattedResult.AppendTableHeader(DeserializeTableHeaderWeighingSettingsReport(reader));
							break;
						case "TableHeaderMcLinDiff":
							formattedResult.AppendTableHeader(DeserializeTableHeaderMcLinDiff(reader));
							break;
						case "TableHeaderLinDiff":
							formattedResult.AppendTableHeader(DeserializeTableHeaderLinDiff(reader));
							break;
						case "TableRow":
							formattedResult.AppendTableRow(DeserializeTableRow(reader));
							break;
						// The translatable row is appended through the TableRow overload.
						case "TranslatableTableRow":
							formattedResult.AppendTableRow(DeserializeTranslatableTableRow(reader));
							break;
						case "TableRow2":
							formattedResult.AppendTableRow(DeserializeTableRow2(reader));
							break;
						case "TableRow3":
							formattedResult.AppendTableRow(DeserializeTableRow3(reader));
							break;
						case "TableRowFixedEqualWidth":
							formattedResult.AppendTableRow(DeserializeTableRowFixedEqualWidth(reader));
							break;
						case "TableRowRptAba":
							formattedResult.AppendTableRow(DeserializeTableRowRptAba(reader));
							break;
						case "TableRowRptAbaComb":
							formattedResult.AppendTableRow(DeserializeTableRowRptAbaComb(reader));
							break;
						case "TableRowWeighingSettingsReport":
							formattedResult.AppendTableRow(DeserializeTableRowWeighingSettingsReport(reader));
							break;
						case "TableRowMcLinDiff":
							formattedResult.AppendTableRow(DeserializeTableRowMcLinDiff(reader));
							break;
						case "TableRowLinDiff":
							formattedResult.AppendTableRow(DeserializeTableRowLinDiff(reader));
							break;
					}
				}
			}

			return formattedResult;
		}

		/// <summary>
		/// Reads the first Key below the element and stores its translated text; anything after Key
		/// is left for the main loop.
		/// </summary>
		private static Title DeserializeTitle(XmlReader reader)
		{
			var title = new Title();
			// ReadToDescendant searches the whole subtree of the current element, so Key need not
			// be the first child, but it must exist for the following read to take its text.
			reader.ReadToDescendant("Key");
			title.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			return title;
		}

		/// <summary>
		/// Value is read only when a Value sibling comes after Key; ReadToNextSibling looks only
		/// forward, so a Value placed before Key is not found and the item's Value keeps its
		/// default.
		/// </summary>
		private static TitleWithValue DeserializeTitleWithValue(XmlReader reader)
		{
			var title = new TitleWithValue();
			reader.ReadToDescendant("Key");
			title.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			if (reader.ReadToNextSibling("Value"))
			{
				title.Value = reader.ReadElementContentAsString();
			}

			return title;
		}

		/// <summary>
		/// Uses the same Key-then-optional-Value shape as TitleWithValue; Key is translated and
		/// Value is stored exactly as written.
		/// </summary>
		private static Parameter DeserializeParameter(XmlReader reader)
		{
			var parameter = new Parameter();
			reader.ReadToDescendant("Key");
			parameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			if (reader.ReadToNextSibling("Value"))
			{
				parameter.Value = reader.ReadElementContentAsString();
			}

			return parameter;
		}

		/// <summary>
		/// Reads the same way as DeserializeParameter, producing a Parameter2.
		/// </summary>
		private static Parameter2 DeserializeParameter2(XmlReader reader)
		{
			var parameter = new Parameter2();
			reader.ReadToDescendant("Key");
			parameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			if (reader.ReadToNextSibling("Value"))
			{
				parameter.Value = reader.ReadElementContentAsString();
			}

			return parameter;
		}

		/// <summary>
		/// Unlike DeserializeParameter, the Value is translated as well, with Translate called
		/// directly, so any exception it throws for the Value ends the whole Deserialize call.
		/// </summary>
		private static Parameter DeserializeTranslatableParameter(XmlReader reader)
		{
			var parameter = new TranslatableParameter();
			reader.ReadToDescendant("Key");
			parameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			if (reader.ReadToNextSibling("Value"))
			{
				parameter.Value = LocalizationManager.Translate(reader.ReadElementContentAsString());
			}

			return parameter;
		}

		/// <summary>
		/// Only the Key is translated; the Value stays as written, which is what sets this apart
		/// from DeserializeTranslatableParameter.
		/// </summary>
		private static Parameter DeserializeTranslatableParameterKeyOnly(XmlReader reader)
		{
			var parameter = new TranslatableParameterKeyOnly();
			reader.ReadToDescendant("Key");
			parameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			if (reader.ReadToNextSibling("Value"))
			{
				parameter.Value = reader.ReadElementContentAsString();
			}

			return parameter;
		}

		/// <summary>
		/// Read and translated exactly as in DeserializeTranslatableParameter; only the runtime
		/// type of the created item differs.
		/// </summary>
		private static Parameter DeserializeModuleNameSerialNumberParameter(XmlReader reader)
		{
			var parameter = new ModuleNameSerialNumberParameter();
			reader.ReadToDescendant("Key");
			parameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			if (reader.ReadToNextSibling("Value"))
			{
				parameter.Value = LocalizationManager.Translate(reader.ReadElementContentAsString());
			}

			return parameter;
		}

		/// <summary>
		/// Key and Value both go through TranslateString, so text that Translate rejects with
		/// ArgumentException is kept as written instead of ending the parse.
		/// </summary>
		private static ParameterWithFixedWidth DeserializeParameterWithFixedWidth(XmlReader reader)
		{
			var parameter = new ParameterWithFixedWidth();
			reader.ReadToDescendant("Key");
			parameter.Key = TranslateString(reader.ReadElementContentAsString());

			if (reader.ReadToNextSibling("Value"))
			{
				parameter.Value = TranslateString(reader.ReadElementContentAsString());
			}

			return parameter;
		}

		/// <summary>
		/// Key is translated with Translate directly, while Value falls back to its raw text
		/// through TranslateString.
		/// </summary>
		private static ChecklistParameter DeserializeChecklistParameter(XmlReader reader)
		{
			var parameter = new ChecklistParameter();
			reader.ReadToDescendant("Key");
			parameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			if (reader.ReadToNextSibling("Value"))
			{
				parameter.Value = TranslateString(reader.ReadElementContentAsString());
			}

			return parameter;
		}

		/// <summary>
		/// Reads only Key, through TranslateString; a Value child, if present, is not read into the
		/// item.
		/// </summary>
		private static ChecklistSingleColumnParameter DeserializeChecklistSingleColumnParameter(XmlReader reader)
		{
			var parameter = new ChecklistSingleColumnParameter();
			reader.ReadToDescendant("Key");
			parameter.Key = TranslateString(reader.ReadElementContentAsString());
			return parameter;
		}

		/// <summary>
		/// Expects the children in the order Key, KeyAdditional and then an optional Value, because
		/// each step moves only forward among siblings; all three texts are translated with
		/// Translate directly.
		/// </summary>
		private static ChecklistWithAdditionalTextParameter DeserializeChecklistWithAdditionalTextParameter(XmlReader reader)
		{
			var parameter = new ChecklistWithAdditionalTextParameter();
			reader.ReadToDescendant("Key");
			parameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			// A KeyAdditional sibling after Key is required, since the next line reads content
			// wherever the reader is positioned.
			reader.ReadToNextSibling("KeyAdditional");
			parameter.KeyAdditional = LocalizationManager.Translate(reader.ReadElementContentAsString());

			if (reader.ReadToNextSibling("Value"))
			{
				parameter.Value = LocalizationManager.Translate(reader.ReadElementContentAsString());
			}

			return parameter;
		}

		/// <summary>
		/// Reads like the checklist item above but without the Value step, so the header carries
		/// only Key and KeyAdditional, both translated.
		/// </summary>
		private static ChecklistWithAdditionalTextParameterHeader DeserializeChecklistWithAdditionalTextParameterHeader(XmlReader reader)
		{
			var parameter = new ChecklistWithAdditionalTextParameterHeader();
			reader.ReadToDescendant("Key");
			parameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			reader.ReadToNextSibling("KeyAdditional");
			parameter.KeyAdditional = LocalizationManager.Translate(reader.ReadElementContentAsString());

			return parameter;
		}

		/// <summary>
		/// Key is translated and each String under Values is kept raw. For
		/// &lt;Values&gt;&lt;String&gt;a&lt;/String&gt;&lt;String&gt;b&lt;/String&gt;&lt;/Values&gt;,
		/// Values becomes ["a","b"]; when no Values sibling follows Key, Values is set to an empty
		/// array rather than left null.
		/// </summary>
		private static MultipleValuesParameter DeserializeParameters(XmlReader reader)
		{
			var multipleValuesParameter = new MultipleValuesParameter();

			reader.ReadToDescendant("Key");
			multipleValuesParameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			var values = new List<string>();
			if (reader.ReadToNextSibling("Values"))
			{
				// The do/while reads the first String before it checks for more, and runs only
				// when a first String exists, so an empty Values element gives an empty list.
				if (reader.ReadToDescendant("String"))
				do
				{
					values.Add(reader.ReadElementContentAsString());
				} while (reader.ReadToNextSibling("String"));
			}

			multipleValuesParameter.Values = values.ToArray();

			return multipleValuesParameter;
		}

		/// <summary>
		/// Reads like DeserializeParameters, but each String is also passed through Translate
		/// directly, so one rejected entry ends the parse.
		/// </summary>
		private static TranslatableMultipleValuesParameter DeserializeTranslatableParameters(XmlReader reader)
		{
			var multipleValuesParameter = new TranslatableMultipleValuesParameter();

			reader.ReadToDescendant("Key");
			multipleValuesParameter.Key = LocalizationManager.Translate(reader.ReadElementContentAsString());

			var values = new List<string>();
			if (reader.ReadToNextSibling("Values"))
			{
				if (reader.ReadToDescendant("String"))
				do
				{
					values.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
				} while (reader.ReadToNextSibling("String"));
			}

			multipleValuesParameter.Values = values.ToArray();

			return multipleValuesParameter;
		}

		/// <summary>
		/// Translates every String under Keys, in document order, into the header's Keys array.
		/// Because the do/while reads before it tests, Keys is expected to hold at least one
		/// String.
		/// </summary>
		private static TableHeader DeserializeTableHeader(XmlReader reader)
		{
			var tableHeader = new TableHeader();

			// The first call moves into Keys and the second into its first String, so the String
			// search is limited to the Keys element.
			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				// ReadElementContentAsString leaves the reader just past the String end tag, which
				// is where ReadToNextSibling continues the search for the next String.
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Keys = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Reads the same way as DeserializeTableHeader, producing a TableHeader2.
		/// </summary>
		private static TableHeader2 DeserializeTableHeader2(XmlReader reader)
		{
			var tableHeader = new TableHeader2();

			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Keys = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Row values are stored exactly as written, without translation. For
		/// &lt;Values&gt;&lt;String&gt;1&lt;/String&gt;&lt;String&gt;x&lt;/String&gt;&lt;/Values&gt;,
		/// Values becomes ["1","x"].
		/// </summary>
		private static TableRow DeserializeTableRow(XmlReader reader)
		{
			var tableHeader = new TableRow();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(reader.ReadElementContentAsString());
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Values = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Each value goes through TranslateString: a value Translate accepts is replaced by its
		/// translation, and one it rejects with ArgumentException stays as written, so one row can
		/// mix both kinds.
		/// </summary>
		private static TableRow DeserializeTranslatableTableRow(XmlReader reader)
		{
			var tableHeader = new TranslatableTableRow();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(TranslateString(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Values = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Reads the same way as DeserializeTableRow, with raw values, producing a TableRow2.
		/// </summary>
		private static TableRow2 DeserializeTableRow2(XmlReader reader)
		{
			var tableHeader = new TableRow2();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(reader.ReadElementContentAsString());
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Values = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Reads the same way as DeserializeTableHeader, producing a TableHeader3.
		/// </summary>
		private static TableHeader3 DeserializeTableHeader3(XmlReader reader)
		{
			var tableHeader = new TableHeader3();

			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Keys = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Values pass through TranslateString, unlike TableRow2 values, which stay raw.
		/// </summary>
		private static TableRow3 DeserializeTableRow3(XmlReader reader)
		{
			var tableHeader = new TableRow3();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(TranslateString(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Values = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Reads the same way as DeserializeTableHeader, with every key translated, producing the
		/// wide big-text fixed-width header.
		/// </summary>
		private static TableHeaderFixedEqualWidthBigTextWide DeserializeTableHeaderFixedEqualWidthBigTextWide(XmlReader reader)
		{
			var tableHeaderFixedEqualWidth = new TableHeaderFixedEqualWidthBigTextWide();

			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeaderFixedEqualWidth.Keys = keys.ToArray();

			return tableHeaderFixedEqualWidth;
		}
		
		/// <summary>
		/// Reads the same way as DeserializeTableHeader, producing the big-text fixed-width header.
		/// </summary>
		private static TableHeaderFixedEqualWidthBigText DeserializeTableHeaderFixedEqualWidthBigText(XmlReader reader)
		{
			var tableHeaderFixedEqualWidth = new TableHeaderFixedEqualWidthBigText();
			
			reader.ReadToDescendant("Keys");
			
			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));
			
			tableHeaderFixedEqualWidth.Keys = keys.ToArray();
			
			return tableHeaderFixedEqualWidth;
		}
		
		/// <summary>
		/// Reads the same way as DeserializeTableHeader, producing the plain fixed-width header.
		/// </summary>
		private static TableHeaderFixedEqualWidth DeserializeTableHeaderFixedEqualWidth(XmlReader reader)
		{
			var tableHeaderFixedEqualWidth = new TableHeaderFixedEqualWidth();

			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeaderFixedEqualWidth.Keys = keys.ToArray();

			return tableHeaderFixedEqualWidth;
		}

		/// <summary>
		/// Unlike the other row helpers, each value here calls Translate directly, so a value it
		/// rejects ends Deserialize instead of being kept raw.
		/// </summary>
		private static TableRowFixedEqualWidth DeserializeTableRowFixedEqualWidth(XmlReader reader)
		{
			var tableRowFixedEqualWidth = new TableRowFixedEqualWidth();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var values = new List<string>();
			do
			{
				values.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableRowFixedEqualWidth.Values = values.ToArray();

			return tableRowFixedEqualWidth;
		}

		/// <summary>
		/// Header keys are translated as in DeserializeTableHeader.
		/// </summary>
		private static TableHeaderRptAba DeserializeTableHeaderRptAba(XmlReader reader)
		{
			var tableHeader = new TableHeaderRptAba();

			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Keys = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Values go through TranslateString, so text that cannot be translated is kept as written.
		/// </summary>
		private static TableRowRptAba DeserializeTableRowRptAba(XmlReader reader)
		{
			var tableHeader = new TableRowRptAba();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(TranslateString(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Values = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Returns the translation of str, or str unchanged when Translate throws
		/// ArgumentException; exceptions of any other type still propagate. Helpers that call this
		/// keep parsing past such text, while those that call Translate directly let the exception
		/// end Deserialize.
		/// </summary>
		private static string TranslateString(string str)
		{
			try
			{
				return LocalizationManager.Translate(str);
			}
			catch (ArgumentException)
			{
				return str;
			}
		}

		/// <summary>
		/// Header keys are translated; the matching rows, read by DeserializeTableRowRptAbaComb,
		/// keep raw values, unlike RptAba rows.
		/// </summary>
		private static TableHeaderRptAbaComb DeserializeTableHeaderRptAbaComb(XmlReader reader)
		{
			var tableHeader = new TableHeaderRptAbaComb();

			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Keys = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Values are stored exactly as written, with no translation.
		/// </summary>
		private static TableRowRptAbaComb DeserializeTableRowRptAbaComb(XmlReader reader)
		{
			var tableHeader = new TableRowRptAbaComb();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(reader.ReadElementContentAsString());
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Values = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Header keys are translated as in DeserializeTableHeader.
		/// </summary>
		private static TableHeaderWeighingSettingsReport DeserializeTableHeaderWeighingSettingsReport(XmlReader reader)
		{
			var tableHeader = new TableHeaderWeighingSettingsReport();

			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Keys = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Values go through TranslateString, so untranslatable entries are kept as written.
		/// </summary>
		private static TableRowWeighingSettingsReport DeserializeTableRowWeighingSettingsReport(XmlReader reader)
		{
			var tableHeader = new TableRowWeighingSettingsReport();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(TranslateString(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Values = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Header keys are translated as in DeserializeTableHeader.
		/// </summary>
		private static TableHeaderMcLinDiff DeserializeTableHeaderMcLinDiff(XmlReader reader)
		{
			var tableHeader = new TableHeaderMcLinDiff();

			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Keys = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Values go through TranslateString, while the related LinDiff rows keep raw values.
		/// </summary>
		private static TableRowMcLinDiff DeserializeTableRowMcLinDiff(XmlReader reader)
		{
			var tableHeader = new TableRowMcLinDiff();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(TranslateString(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Values = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// Header keys are translated as in DeserializeTableHeader.
		/// </summary>
		private static TableHeaderLinDiff DeserializeTableHeaderLinDiff(XmlReader reader)
		{
			var tableHeader = new TableHeaderLinDiff();

			reader.ReadToDescendant("Keys");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(LocalizationManager.Translate(reader.ReadElementContentAsString()));
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Keys = keys.ToArray();

			return tableHeader;
		}

		/// <summary>
		/// LinDiff rows store their values exactly as written, unlike McLinDiff rows, which go
		/// through TranslateString.
		/// </summary>
		private static TableRowLinDiff DeserializeTableRowLinDiff(XmlReader reader)
		{
			var tableHeader = new TableRowLinDiff();

			reader.ReadToDescendant("Values");

			reader.ReadToDescendant("String");
			var keys = new List<string>();
			do
			{
				keys.Add(reader.ReadElementContentAsString());
			} while (reader.ReadToNextSibling("String"));

			tableHeader.Values = keys.ToArray();

			return tableHeader;
		}
	}
}
