/*
 * Builds the chapter workflow of a maintenance report for device-specific subclasses.
 * InitializeAsync sets the dashboard activity and creates two items through CreateChapterItem, one
 * for the preparation activity type and one for the report-creation activity type, each in its own
 * mandatory chapter. It then lets the subclass add further chapters before the base initialization
 * runs. Only the preparation chapter is added to Chapters here; the report-creation item is
 * created and hooked to its completion handler but not added. When the dashboard raises
 * DeviceNotInDsm or HasNoUserRights, ProcessDeviceError clears the chapters, allows finishing and
 * puts the preparation chapter name at the front of UpcomingChapters.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;

    using PRIRONOR.Calralio.Activity;
    using PRIRONOR.Calralio.Record;
    using PRIRONOR.Calralio.Workflow;
    using PRIRONOR.Calralio.WorkflowBase.Report;
    using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

    public abstract class AnaNewDevicesMaintenanceReportBaseExecutable : ReportBaseExecutable
    {
        private readonly IActivityFactory _activityFactory;

        private ActivityWorkflowItem _preparationWorkflow;

        private ActivityWorkflowItem _createMaintenanceReportWorkflow;

        public AnaNewDevicesMaintenanceReportBaseExecutable(IActivityFactory activityFactory, ICustomerReportFileHandler customerReportFileHandler, IRecordService recordService)
            : base(customerReportFileHandler, recordService)
        {
            // A null factory fails here rather than later, when CreateChapterItem builds activity
            // items with it.
            if (activityFactory == null)
            {
                throw new ArgumentNullException(nameof(activityFactory));
            }

            // Chapters starts empty for each executable; InitializeAsync and
            // InitializeOtherChapters fill it.
            this.Chapters = new System.Collections.ObjectModel.ObservableCollection<Chapter>();
            this._activityFactory = activityFactory;
        }

        protected abstract IActivity MaintenanceReportActivity { get; }

        protected abstract Type PreparationActivityType { get; }

        protected abstract Type CreateMaintenanceReportActivityType { get; }

        protected ActivityWorkflowItem PreparationWorkflow => this._preparationWorkflow;

        protected ActivityWorkflowItem CreateMaintenanceReportWorkflow => this._createMaintenanceReportWorkflow;

        protected abstract void InitializeCustomerReportFileHandler();

        protected abstract Task InitializeOtherChapters();

        protected abstract void PreparationActivity_Completed(object sender, EventArgs e);

        protected abstract void CreateCertificateWorkflow_Completed(object sender, EventArgs e);

        /// <summary>
        /// The preparation chapter is shown first and the report chapter is made ready; the device's
        /// own chapters come in between, set up by InitializeOtherChapters.
        /// </summary>
        public override async Task InitializeAsync()
        {
            this.InitializeCustomerReportFileHandler();

            this.DashBoard = this.MaintenanceReportActivity;
            // This subscription is what lets later flag changes on the dashboard reset the chapter
            // list through ProcessDeviceError.
            this.DashBoard.PropertyChanged += this.Dashboard_PropertyChanged;

            this._preparationWorkflow = this.CreateChapterItem(this.PreparationActivityType);
            this._preparationWorkflow.Completed += this.PreparationActivity_Completed;
            this.Chapters.Add(this._preparationWorkflow.Chapter);

            this._createMaintenanceReportWorkflow = this.CreateChapterItem(this.CreateMaintenanceReportActivityType);
            this._createMaintenanceReportWorkflow.Completed += this.CreateCertificateWorkflow_Completed;

            // Other chapters are added after the preparation chapter, so preparation stays first
            // in Chapters. The base initialization runs only once all chapters exist.
            await this.InitializeOtherChapters();
            await base.InitializeAsync();
        }

        /// <summary>
        /// A chapter of its own, named after the activity, holding the activity as its one mandatory item.
        /// </summary>
        private ActivityWorkflowItem CreateChapterItem(Type activityType)
        {
            var chapter = new Chapter();
            // Every item made here is mandatory and uses the executable's activity factory.
            var item = new ActivityWorkflowItem(this._activityFactory, activityType, chapter) { IsMandatory = true };
            // The chapter takes its name from the item, so PreparationWorkflow.Name matches the
            // chapter name used in UpcomingChapters.
            chapter.Name = item.Name;
            chapter.AddItem(item);
            item.PropertyChanged += this.Workflow_PropertyChanged;
            return item;
        }

        private void Dashboard_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "DeviceNotInDsm") || (e.PropertyName == "HasNoUserRights"))
            {
                // MaintenanceReportActivity must be a CertificateReportBaseActivity, or this cast
                // throws InvalidCastException.
                var dashBoard = (CertificateReportBaseActivity)base.DashBoard;
                // Both flags are read together, so the error path runs if either one is true,
                // whichever property raised the event.
                this.ProcessDeviceError(dashBoard.DeviceNotInDsm || dashBoard.HasNoUserRights);
            }
        }

        private void ProcessDeviceError(bool hasErrors)
        {
            // A false value changes nothing, and chapters cleared earlier are not restored.
            if (hasErrors)
            {
                this.CanFinish = true;
                base.Chapters.Clear();
                // The Contains check keeps the preparation name from being inserted twice when
                // both flags change one after the other.
                if (!base.UpcomingChapters.Contains(this.PreparationWorkflow.Name))
                {
                    base.UpcomingChapters.Insert(0, this.PreparationWorkflow.Name);
                }

            }
        }
    }
}
