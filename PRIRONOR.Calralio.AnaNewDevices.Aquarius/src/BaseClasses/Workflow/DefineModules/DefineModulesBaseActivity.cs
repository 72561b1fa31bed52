/*
 * Runs the module-definition step of a workflow: on start it requires a connected core, loads the
 * system's module lists and subscribes to them, then tracks selection changes as unsaved data.
 * Proceed writes a record of every selected module in each visible list. When a customer report
 * handler has been set, it also adds the same modules to the customer report before marking the
 * step successful. The customer report items are gathered while the record is built, so the record
 * must be created first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.CustomerReportFunctions.CustomerReportItems;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.CustomerReportFunctions.ReportHelper;
using PRIRONOR.Calralio.Record;
using Title = PRIRONOR.Calralio.Record.Title;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.DefineModules
{
    public abstract class DefineModulesBaseActivity : BaseActivity, IReportActivity
    {
        private readonly ISystemBaseOverview _systemOverview;
        private readonly ICore _core;
        private readonly IRecordService _recordService;
        private ICustomerReportFileHandler _customerReportFileHandler;
        /// <summary>
        /// Set only through SetCustomerReportFileHandler; true exactly when a non-null handler was
        /// given.
        /// </summary>
        private bool _needsCustomerReportEntry;
        /// <summary>
        /// Becomes true on the first selection change after initialization and is not reset in this
        /// class; it backs HasUnsavedData.
        /// </summary>
        private bool _isModified;

        public override string Name => AquariusText.DefineModulesTitle;
        public IAquariusDevices AquariusDevices => _systemOverview.AquariusDevices;
        public override bool HasUnsavedData => _isModified;
        public bool ModuleNotInSystem => AquariusDevices.ModuleNotInSystem;
        public bool ModuleNotInDsm => AquariusDevices.ModuleNotInDsm;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public DefineModulesBaseActivity(ISystemBaseOverview systemOverview, ICore core, IRecordService recordService)
        {
            if (systemOverview == null)
            {
                throw new ArgumentNullException(nameof(systemOverview));
            }
            if (core == null)
            {
                throw new ArgumentNullException(nameof(core));
            }
            if (recordService == null)
            {
                throw new ArgumentNullException(nameof(recordService));
            }

            _systemOverview = systemOverview;
            _core = core;
            _recordService = recordService;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Checked before any module is loaded, so a disconnected core ends initialization with
            // ConnectionRequiredException and no handlers attached.
            if(_core.CoreState != CoreState.Connected)
                throw new ConnectionRequiredException();

            // A failed command leaves the module list as far as it got, so the failure is passed
            // on and the step does not open with a partial Modules list.
            try
            {
                await _systemOverview.Initialize(cancellationToken);
                foreach (var module in AquariusDevices.Modules)
                {
                    module.PropertyChanged += Item_PropertyChanged;
                    // Verifying each list right away gives mandatory lists with nothing selected
                    // their error before the user touches anything.
                    module.VerifyErrors();
                }
            }
            catch (CommandFailedException)
            {
                throw;
            }
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // ModuleList forwards an item's property name unchanged, so a module selection arrives
            // here as IsSelected.
            if (e.PropertyName == nameof(IAquariusModule.IsSelected))
            {
                _isModified = true;
            }

            // The raised name is not a property; the view model reacts to any notification from
            // the activity, so this only signals that something in the lists changed.
            RaisePropertyChanged(nameof(Item_PropertyChanged));
        }

        public virtual void Proceed()
        {
            // CreateRecord must run first: building the record is what fills the customer report
            // items that CreateCustomerReportEntry then writes.
            CreateRecord();
            if (_needsCustomerReportEntry)
            {
                CreateCustomerReportEntry();
            }

            Result = ExecutorResult.Success;
            RaiseCompleted();
        }

        private void CreateRecord()
        {
            // The record is keyed by the concrete type's full name, so each derived activity gets
            // its own record.
            _recordService.StartRecord(GetType().FullName);
            var formattedResult = new FormattedResult();
            formattedResult.AppendTitle(new Title {Key = "Selected items"});
            AppendSelectedModules(formattedResult);
            _recordService.AppendPart(formattedResult);
            _recordService.FinishRecord("Aquarius:DefineModulesTitle");
        }
        
        protected virtual void AppendSelectedModules(FormattedResult formattedResult)
        {
            // Five columns; each row below must give its values in the same order.
            formattedResult.AppendTableHeader(new TableHeaderFixedEqualWidthBigText
            {
                Keys = new[]
                {
                    "Aquarius:Model", "Aquarius:SerialNumber", "Aquarius:InSystem", "Aquarius:Connected", "Aquarius:InDsmDeviceList"
                }
            });
            // Hidden lists are left out even if they hold selected items. Example: a visible list
            // with three modules, one of them selected, adds one row.
            foreach (var module in AquariusDevices.Modules.Where(module => module.IsVisible))
            {
                foreach (var item in module.Items.Where(x => x.IsSelected))
                {
                    formattedResult.AppendTableRow(new TableRowFixedEqualWidth
                    {
                        Values = new[]
                        {
                            item.ModelName, item.SerialNumber, item.IsInSystem ? AquariusText.Ok : AquariusText.NotOk,
                            item.IsConnected ? AquariusText.Yes : AquariusText.No,
                            item.IsInDsm ? AquariusText.Yes : AquariusText.No
                        }
                    });

                    // Each selected module also becomes a customer report table keyed by its
                    // module type, carrying the software version that the record table leaves out.
                    if (_needsCustomerReportEntry)
                    {
                        ICustomerReportItem reportItem = TableBuilder.createTable(module.ModuleType.ToString(), item.ModelName, item.SerialNumber, item.SoftwareVersion);
                        _customerReportItems.Add(reportItem);
                    }
                }
            }
        }

        public void SetCustomerReportFileHandler(ICustomerReportFileHandler customerReportFileHandler)
        {
            // Passing null turns the customer report off again.
            _needsCustomerReportEntry = customerReportFileHandler != null;
            _customerReportFileHandler = customerReportFileHandler;
        }

        /// <summary>
        /// Filled by AppendSelectedModules while the record is built.
        /// </summary>
        private List<ICustomerReportItem> _customerReportItems = new List<ICustomerReportItem>();

        protected virtual void CreateCustomerReportEntry()
        {
            Section assaySection = CreateReportSection();

            foreach (ICustomerReportItem item in GetCustomerReportItems())
            {
                // addChild takes its argument by ref, and a foreach iteration variable cannot be
                // passed by ref, so each item is copied to a local first.
                ICustomerReportItem i = item;
                assaySection.addChild(ref i);
            }
            _customerReportFileHandler.AddDataToFile(assaySection);
        }

        /// <summary>
        /// Derived activities can override this to hand a different set of items to the report
        /// section.
        /// </summary>
        protected virtual List<ICustomerReportItem> GetCustomerReportItems()
        {
            return _customerReportItems;
        }
        
        private Section CreateReportSection()
        {
            return new Section("DefineModules","", Result.ToString());
        }
    }
}
