/*
 * Runs the visual inspection, trimming the shared inspection list to the parts the connected
 * device has. The constructor reads the model name and derives two board flags from the
 * device-info exclusion list, and OnReset loads the items from the IInspectionList. Checklist then
 * keeps the first five items and filters positions 5 to 19 by those flags and the model name,
 * relabelling the kept items from F) onward. CreateRecord writes the record and then the customer
 * report entry, which includes the remark table from AddComments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.CustomerReportXmlGenerators;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Balance.Checklist.Inspection;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using Table = PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems.Table;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Checklist.VisualInspection
{
    /// <summary>
    /// Provides functionality for the visual inspection.
    /// </summary>
    public class VisualInspectionActivity : DrabeBexChecklistBaseActivity
    {
        private readonly bool _hasKfBoard;
        private readonly bool _hasPxBoard;
        private readonly string _modelName;
        private readonly IInspectionList _stepsList;
        private IEnumerable<IChecklistItem> _items;

        #region Constants

        //reducing cognitive complexity
        private const int HousingArm = 5;
        /// <summary>
        /// Positions in the InspectionList order, counted from zero; positions 6 to 9 and 12 have
        /// no constant and are always kept.
        /// </summary>
        private const int SampleRack = 10;
        private const int SamplingPosition = 11;
        private const int ProtectiveCover = 13;
        private const int VialSeal = 14;
        private const int OvenVialCompartment = 15;
        private const int NeedleUnit = 16;
        private const int TitrationHead = 17;
        private const int DryingUnit = 18;
        private const int RinsingStation = 19;
        #endregion

        #region Properties

        /// <summary>
        /// Name of the activity.
        /// </summary>
        public override string Name => DrabeBexText.VisualInspectionTitle;

        /// <summary>
        ///  Name of the activity to be displayed in the report.
        /// </summary>
        protected override string NameOnReport => DrabeBexText.VisualChecksTitle;

        /// <summary>
        /// Remark about the checklist.
        /// </summary>
        public override string Remark
        {
            get { return base.Remark; }
            set
            {
                if (value.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '\'', '"', '|', '&', '<', '>' }) != -1)
                {
                    throw new ArgumentException(Text.NotAllowedCharacters);
                }

                base.Remark = value;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the VisualInspectionActivity class.
        /// </summary>
        /// <param name="recordService">Needed for saving records.</param>
        /// <param name="stepsList">Provides checklist entries and options for visual inspection.</param>
        /// <param name="core">Provides access to the core of application.</param>
        public VisualInspectionActivity(IRecordService recordService, IInspectionList stepsList, ICore core) : base(ChecklistActivityState.Waiting, recordService)
        {
            // Read once here, so the filter uses this model name for the activity's whole
            // lifetime.
            _modelName = core.Connection.DeviceIdentification.ModelName;
            _stepsList = stepsList;
            var deviceInfoExclusionList = core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();

            // True unless the exclusion list contains the KF title, because Find then returns that
            // same title and the comparison yields false; the PX flag below follows the same rule.
            _hasKfBoard = deviceInfoExclusionList.Find(x => x.Equals(DrabeBexText.KfSpecificTestsManualTitle)) != DrabeBexText.KfSpecificTestsManualTitle;
            _hasPxBoard = deviceInfoExclusionList.Find(x => x.Equals(DrabeBexText.PxPumpsManualTestTitle)) != DrabeBexText.PxPumpsManualTestTitle;
        }

        /// <summary>
        /// All checklist items.
        /// </summary>
        public override IEnumerable<IChecklistItem> Checklist
        {
            get
            {
                var tempItems = new List<ChecklistItem>();
                var indexCounter = 0;
                // Fifteen labels cover positions 5 to 19; a label is used only when an item is
                // kept, so the labels stay consecutive.
                var indexes = new[] { "F)", "G)", "H)", "I)", "J)", "K)", "L)", "M)", "N)", "O)", "P)", "Q)", "R)", "S)", "T)"};
                
                for (var i = HousingArm; i < _items.Count(); i++)
                {
                    switch (i)
                    {
                        // A case whose guard is false falls through to default, so an item is kept
                        // unless its guard holds, and Contains is case-sensitive. Example: with no
                        // KF or PX board and a model name containing neither "Flex" nor "One",
                        // positions 5 to 10, 12 and 17 are kept as F) to M), eight items.
                        case HousingArm when _hasKfBoard || _hasPxBoard || _modelName.Contains("Flex"):
                            continue;
                        
                        // The sample rack and the sampling position exclude each other: exactly
                        // one is kept, and the sampling position only with a PX board on a model
                        // containing "One".
                        case SampleRack when _hasPxBoard && _modelName.Contains("One"):
                            continue;

                        case SamplingPosition when !(_hasPxBoard && _modelName.Contains("One")):
                            continue;

                        case ProtectiveCover when !_hasKfBoard && !_hasPxBoard:
                        case VialSeal when !_hasKfBoard && !_hasPxBoard:
                        case NeedleUnit when !_hasKfBoard && !_hasPxBoard:
                        case DryingUnit when !_hasKfBoard && !_hasPxBoard:
                            continue;
                        
                        case OvenVialCompartment when !_hasKfBoard:
                            continue;

                        case TitrationHead when _hasKfBoard || _hasPxBoard:
                            continue;

                        case RinsingStation when !_hasPxBoard:
                            continue;

                        default:
                            tempItems.Add(AddChecklistItem(indexes, ref indexCounter, i)); 
                            break;
                    }
                }

                // The first five items keep their own A) to E) labels and come before the filtered
                // ones.
                return _items.Take(HousingArm).Concat(tempItems);
            }
        }

        private ChecklistItem AddChecklistItem(IReadOnlyList<string> indexes, ref int indexCounter, int i)
        {
            // The new item keeps the original's identifier, text key and options, and passes true
            // as the last argument; its label comes from indexCounter, which the ref parameter
            // advances for the caller's next kept item.
            var y = new ChecklistItem(indexes[indexCounter], _items.ElementAt(i).Identifier, _items.ElementAt(i).TextKey, _items.ElementAt(i).Options, true);
            indexCounter++;
            return y;
        }

        /// <summary>
        /// All checklist options.
        /// </summary>
        public override IEnumerable<IChecklistItemOption> ChecklistOptions
        {
            get { return _stepsList.CreateOptions(); }
        }

        protected override void OnReset()
        {
            // Checklist is built from _items, so the list is reloaded from the inspection list on
            // every reset.
            _items = _stepsList.Checklist;
            base.OnReset();
        }

        protected override void CreateRecord()
        {
            base.CreateRecord();
            // The base method writes a report section only when an entry is needed and Result is
            // Passed, Failed or NotApplicable.
            CreateCustomerReportEntry();
        }

        /// <summary>
        /// Header text for the first table column.
        /// </summary>
        /// <returns>Header text for the first table column.</returns>
        protected override string TableHeaderOneText => DrabeBexText.Check;

        /// <summary>
        /// Provides checklist comments for the report.
        /// </summary>
        /// <returns>List of steps and their comments.</returns>
        protected override ICustomerReportItem AddComments()
        {
            ICustomerReportItem commentsTable = TableBuilder.createTable("Comments", string.Empty, DrabeBexText.Comments);
            // A single row holding the remark, or the NA text when the remark is null or empty.
            TableBuilder.addDataRowToTable((Table)commentsTable, string.Empty, string.Empty, string.IsNullOrEmpty(Remark) ? Text.NA : Remark);
            return commentsTable;
        }
    }
}
