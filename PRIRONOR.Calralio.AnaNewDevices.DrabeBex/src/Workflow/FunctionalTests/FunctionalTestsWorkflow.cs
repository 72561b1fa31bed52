namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Workflow.FunctionalTests
{
    using CustomerReportXmlGenerators;
    using PRIRONOR.Calralio.Workflow;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using WorkflowBase.Report.CertificateReport;

    /// <summary>
    /// Class representing the functional tests workflow.
    /// </summary>
    public class FunctionalTestsWorkflow : ObservableObject, IFunctionalTestsWorkflow
    {
        #region -------------------- Constructor --------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionalTestsWorkflow"/> class.
        /// </summary>
        /// <param name="activityFactory">The activity factory.</param>
        /// <param name="core">The core providing the context.</param>
        public FunctionalTestsWorkflow(IActivityFactory activityFactory, ICore core)
        {
            // The factory is kept so InitializeAsync can rebuild items for reloaded results.
            this._activityFactory = activityFactory;
            // Records each activity that survived the exclusion list, in chain order;
            // InitializeAsync rebuilds the certificate chapter from it, so tests excluded here
            // never appear in a reloaded report.
            this._activeList = new Dictionary<DrabeBexActivity, Type>();

            // Retrieving the DeviceInfoExclusionList
            List<string> deviceInfoExclusionList = core.Context.DeviceInfoExclusionList.GetDeviceInfoExclusionList();

            // Every item below is created with this chapter as parent and then added to it, so the
            // order of the AddItem calls is the order shown to the technician.
            var fuctionalActivities = new DrabeBexChapter { Name = this.Name };

            // Adding the first activity
            this._basicTestsWorkflowItem = new ActivityWorkflowItem(
                activityFactory,
                typeof(BaseTestActivity.BaseTestActivity),
                fuctionalActivities)
            { IsMandatory = true };
            // The first three tests are always added; CanStartItem reads their results without
            // null checks, so they must stay unconditional.
            fuctionalActivities.AddItem(this._basicTestsWorkflowItem);
            // Dictionary.Add throws on a duplicate key, so each activity kind may be registered
            // only once.
            this._activeList.Add(DrabeBexActivity.BasicTests, typeof(BaseTestActivity.BaseTestActivity));

            // Adding the second activity
            this._mechanicalTestsWorkflowItem = new ActivityWorkflowItem(
                activityFactory,
                typeof(AutoTests.Mechanics.AutoMechanicsTestActivity),
                fuctionalActivities)
            { IsMandatory = true };
            fuctionalActivities.AddItem(this._mechanicalTestsWorkflowItem);
            this._activeList.Add(DrabeBexActivity.MechanicalTests, typeof(AutoTests.Mechanics.AutoMechanicsTestActivity));

            // Adding the third activity
            this._sensorTestsWorkflowItem = new ActivityWorkflowItem(
                activityFactory,
                typeof(AutoTests.Sensors.AutoSensorsTestActivity),
                fuctionalActivities)
            { IsMandatory = true };
            fuctionalActivities.AddItem(this._sensorTestsWorkflowItem);
            this._activeList.Add(DrabeBexActivity.SensorTests, typeof(AutoTests.Sensors.AutoSensorsTestActivity));

            // Adding the fourth activity if it is not present on the exclusion list
            if (deviceInfoExclusionList.Find(x => x.Equals(Properties.DrabeBexText.PumpTestTitle)) != Properties.DrabeBexText.PumpTestTitle)
            {
                // Stirrer start is gated on this item's result, or on the sensor tests when the
                // pump test is excluded.
                this._pumpTestWorkflowItem = new ActivityWorkflowItem(
                        activityFactory,
                        typeof(AutoTests.Peripherals.Pumps.PumpsTestActivity),
                        fuctionalActivities)
                { IsMandatory = true };
                fuctionalActivities.AddItem(this._pumpTestWorkflowItem);
                this._activeList.Add(DrabeBexActivity.PumpsTest, typeof(AutoTests.Peripherals.Pumps.PumpsTestActivity));
            }

            // Adding the fifth activity if it is not present on the exclusion list
            if (deviceInfoExclusionList.Find(x => x.Equals(Properties.DrabeBexText.PxPumpsManualTestTitle)) != Properties.DrabeBexText.PxPumpsManualTestTitle)
            {
                // The options, valve and leakage tests may depend on this item when it exists, so
                // its presence changes which test unlocks them.
                this._pumpTestPxWorkflowItem = new ActivityWorkflowItem(
                        activityFactory,
                        typeof(PxManTests.PxManPumpTest.PumpsTestManualActivity),
                        fuctionalActivities)
                { IsMandatory = true };
                fuctionalActivities.AddItem(this._pumpTestPxWorkflowItem);
                this._activeList.Add(DrabeBexActivity.PxPumpsManualTest, typeof(PxManTests.PxManPumpTest.PumpsTestManualActivity));
            }

            // Adding the sixth activity if it is not present on the exclusion list
            if (deviceInfoExclusionList.Find(x => x.Equals(Properties.DrabeBexText.StirrerTestTitle)) != Properties.DrabeBexText.StirrerTestTitle)
            {
                this._stirrerTestWorkflowItem = new ActivityWorkflowItem(
                    activityFactory,
                    typeof(AutoTests.Peripherals.Stirrers.StirrersTestActivity),
                    fuctionalActivities)
                { IsMandatory = true };
                // Only the last tests in the chain get a Completed handler; each handler finishes
                // the workflow only when every test that could follow it was excluded.
                this._stirrerTestWorkflowItem.Completed += StirrerTestActivityCompleted;
                fuctionalActivities.AddItem(this._stirrerTestWorkflowItem);
                this._activeList.Add(DrabeBexActivity.StirrerTest, typeof(AutoTests.Peripherals.Stirrers.StirrersTestActivity));
            }

            // Adding the seventh activity if it is not present on the exclusion list
            if (deviceInfoExclusionList.Find(x => x.Equals(Properties.DrabeBexText.CoverUpTestTitle)) != Properties.DrabeBexText.CoverUpTestTitle)
            {
                this._coverUpTestWorkflowItem = new ActivityWorkflowItem(
                    activityFactory,
                    typeof(AutoTests.Peripherals.CoverUps.CoverUpsTestActivity),
                    fuctionalActivities)
                { IsMandatory = true };
                // Subscribed before AddItem so the handler is in place however early the item can
                // complete.
                this._coverUpTestWorkflowItem.Completed += CoverUpTestActivityCompleted;
                fuctionalActivities.AddItem(this._coverUpTestWorkflowItem);
                this._activeList.Add(DrabeBexActivity.CoverUpTest, typeof(AutoTests.Peripherals.CoverUps.CoverUpsTestActivity));
            }

            // Adding the eighth activity if it is not present on the exclusion list
            if (deviceInfoExclusionList.Find(x => x.Equals(Properties.DrabeBexText.OptionsTestsTitle)) != Properties.DrabeBexText.OptionsTestsTitle)
            {
                this._optionsTestsWorkflowItem = new ActivityWorkflowItem(
                                activityFactory,
                              typeof(AutoTests.BarcodeRfId.BarcodeRfIdTestActivity),
                              fuctionalActivities)
                { IsMandatory = true };
                // Finishes the workflow only when both the KF manual test and the pressure leakage
                // test are excluded.
                this._optionsTestsWorkflowItem.Completed += OptionsTestsActivityCompleted;
                fuctionalActivities.AddItem(this._optionsTestsWorkflowItem);
                this._activeList.Add(DrabeBexActivity.OptionsTests, typeof(AutoTests.BarcodeRfId.BarcodeRfIdTestActivity));
            }

            // Adding the ninth activity if it is not present on the exclusion list
            if (deviceInfoExclusionList.Find(x => x.Equals(Properties.DrabeBexText.KfSpecificTestsManualTitle)) != Properties.DrabeBexText.KfSpecificTestsManualTitle)
            {
                this._manualTestsKfWorkflowItem = new ActivityWorkflowItem(
                    activityFactory,
                    typeof(KfManTests.KfManTestsActivity),
                    fuctionalActivities)
                { IsMandatory = true };
                // The KF manual test has no later test checked by its handler, so its completion
                // always finishes the workflow once it has a final result.
                this._manualTestsKfWorkflowItem.Completed += KfActivityCompleted;
                fuctionalActivities.AddItem(this._manualTestsKfWorkflowItem);
                this._activeList.Add(DrabeBexActivity.KfManualTests, typeof(KfManTests.KfManTestsActivity));
            }

            // Adding the tenth activity if it is not present on the exclusion list
            if (deviceInfoExclusionList.Find(x => x.Equals(Properties.DrabeBexText.PxManualValveTestsTitle)) != Properties.DrabeBexText.PxManualValveTestsTitle)
            {
                this._manualValveTestWorkflowItem = new ActivityWorkflowItem(
                         activityFactory,
                         typeof(PxManTests.PxManValveTest.PxManValveTestActivity),
                         fuctionalActivities)
                { IsMandatory = true };
                fuctionalActivities.AddItem(this._manualValveTestWorkflowItem);
                this._activeList.Add(DrabeBexActivity.ManualValveTest, typeof(PxManTests.PxManValveTest.PxManValveTestActivity));
            }

            // Adding the eleventh activity if it is not present on the exclusion list
            if (deviceInfoExclusionList.Find(x => x.Equals(Properties.DrabeBexText.PxPressureLeakageTestsTitle)) != Properties.DrabeBexText.PxPressureLeakageTestsTitle)
            {
                this._pressureLeakageTestWorkflowItem = new ActivityWorkflowItem(
                        activityFactory,
                        typeof(PxManTests.PxPressureLeakageTests.PressureLeakageTestsActivity),
                        fuctionalActivities)
                { IsMandatory = true };
                // The pressure leakage test is the last in the chain, so its completion always
                // finishes the workflow once it has a final result.
                this._pressureLeakageTestWorkflowItem.Completed += PxActivityCompleted;
                fuctionalActivities.AddItem(this._pressureLeakageTestWorkflowItem);
                this._activeList.Add(DrabeBexActivity.PressureLeakageTests, typeof(PxManTests.PxPressureLeakageTests.PressureLeakageTestsActivity));
            }

            // Added only after all items, so observers of Chapters see the full chapter at once.
            this.Chapters.Add(fuctionalActivities);
        }

        /// <summary>
        /// Executes at the end of the stirrer test workflow activity.
        /// </summary>
        /// <param name="sender">The instance of the expediting class.</param>
        /// <param name="e">The arguments containing the event data.</param>
        private void StirrerTestActivityCompleted(object sender, EventArgs e)
        {
            // Only ends the workflow when no later test with its own finishing handler remains;
            // the pump and valve tests are not part of this check.
            if (this._manualTestsKfWorkflowItem == null && this._optionsTestsWorkflowItem == null && this._coverUpTestWorkflowItem == null && this._pressureLeakageTestWorkflowItem == null)
            {
                // Disabled, Failed and Passed are the final results; any other result leaves the
                // workflow open.
                if (this._stirrerTestWorkflowItem.Result == ExecutorResult.Disabled ||
                this._stirrerTestWorkflowItem.Result == ExecutorResult.Failed ||
                this._stirrerTestWorkflowItem.Result == ExecutorResult.Passed)
                {
                    this.CanFinish = true;

                    // Announced by name because HasUnsavedData has no setter and is computed from
                    // the items.
                    this.RaisePropertyChanged("HasUnsavedData");

                    // May fire more than once if several handlers reach a final result, since
                    // nothing here guards against repeats.
                    this.RaiseCompleted();
                }
            }
        }

        /// <summary>
        /// Executes at the end of the cover up test workflow activity.
        /// </summary>
        /// <param name="sender">The instance of the expediting class.</param>
        /// <param name="e">The arguments containing the event data.</param>
        private void CoverUpTestActivityCompleted(object sender, EventArgs e)
        {
            // The options, KF and leakage tests are checked as possible later tests here.
            if (this._optionsTestsWorkflowItem == null && this._manualTestsKfWorkflowItem == null && this._pressureLeakageTestWorkflowItem == null)
            {
                if (this._coverUpTestWorkflowItem.Result == ExecutorResult.Disabled ||
                    this._coverUpTestWorkflowItem.Result == ExecutorResult.Failed ||
                    this._coverUpTestWorkflowItem.Result == ExecutorResult.Passed)
                {
                    this.CanFinish = true;

                    this.RaisePropertyChanged("HasUnsavedData");

                    this.RaiseCompleted();
                }
            }
        }

        /// <summary>
        /// Executes at the end of the options test workflow activity.
        /// </summary>
        /// <param name="sender">The instance of the expediting class.</param>
        /// <param name="e">The arguments containing the event data.</param>
        private void OptionsTestsActivityCompleted(object sender, EventArgs e)
        {
            // Both the KF test and the leakage test have their own finishing handlers, so this one
            // defers to them whenever either exists.
            if (this._manualTestsKfWorkflowItem == null && this._pressureLeakageTestWorkflowItem == null)
            {
                if (this._optionsTestsWorkflowItem.Result == ExecutorResult.Disabled ||
                    this._optionsTestsWorkflowItem.Result == ExecutorResult.Failed ||
                    this._optionsTestsWorkflowItem.Result == ExecutorResult.Passed)
                {
                    this.CanFinish = true;

                    this.RaisePropertyChanged("HasUnsavedData");

                    this.RaiseCompleted();
                }
            }
        }

        /// <summary>
        /// Executes at the end of the manual tests KF workflow activity.
        /// </summary>
        /// <param name="sender">The instance of the expediting class.</param>
        /// <param name="e">The arguments containing the event data.</param>
        private void KfActivityCompleted(object sender, EventArgs e)
        {
            if (this._manualTestsKfWorkflowItem.Result == ExecutorResult.Disabled ||
                this._manualTestsKfWorkflowItem.Result == ExecutorResult.Failed ||
                this._manualTestsKfWorkflowItem.Result == ExecutorResult.Passed)
            {
                this.CanFinish = true;

                this.RaisePropertyChanged("HasUnsavedData");

                this.RaiseCompleted();
            }
        }


        /// <summary>
        /// Executes at the end of the PX pressure leakage test workflow activity.
        /// </summary>
        /// <param name="sender">The instance of the expediting class.</param>
        /// <param name="e">The arguments containing the event data.</param>
        private void PxActivityCompleted(object sender, EventArgs e)
        {
            if (this._pressureLeakageTestWorkflowItem.Result == ExecutorResult.Disabled ||
                this._pressureLeakageTestWorkflowItem.Result == ExecutorResult.Failed ||
                this._pressureLeakageTestWorkflowItem.Result == ExecutorResult.Passed)
            {
                this.CanFinish = true;

                this.RaisePropertyChanged("HasUnsavedData");

                this.RaiseCompleted();
            }
        }
        #endregion -------------------- Constructor --------------------

        #region ----- IWorkflow -----

        /// <summary>
        /// Occurs when the workflow completes.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Gets the name of the workflow.
        /// </summary>
        public string Name
        {
            get { return Properties.DrabeBexText.FunctionalTestTitle; }
        }

        /// <summary>
        /// Gets the Chapters.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Chapter> Chapters { get; } = new System.Collections.ObjectModel.ObservableCollection<Chapter>();

        /// <summary>
        /// Initializes the workflow.
        /// </summary>
        /// <returns>The task.</returns>
        public Task InitializeAsync()
        {
            // Nothing to prepare for a live run; the chapter was built in the constructor.
            return Task.FromResult(0);
        }

        /// <summary>
        /// Executes at the start of the functional tests workflow.
        /// </summary>
        /// <param name="result">The list with test outcomes.</param>
        /// <returns>The task.</returns>
        public Task InitializeAsync(Dictionary<object, ExecutorResult> result)
        {
            // A null result set means a live run, not a reloaded report, so the live chapter is
            // kept.
            if (result == null)
            {
                return this.InitializeAsync();
            }
            else
            {
                // A new chapter replaces the live one, showing each registered test with its
                // stored outcome; unfiltered so every entry is listed.
                var fuctionalActivities = new DrabeBexChapter { IsFilteredList = false, Name = this.Name };

                foreach (KeyValuePair<DrabeBexActivity, Type> item in this._activeList)
                {
                    // Tests with no stored outcome show as NotDone; items are not mandatory
                    // because the report only displays results.
                    fuctionalActivities.AddItem(GetWorkflowItem(
                            item.Value, fuctionalActivities, false, result.ContainsKey(item.Key) ? result[item.Key] : ExecutorResult.NotDone));
                }

                // Cleared before adding so repeated reloads never stack chapters.
                this.Chapters.Clear();
                this.Chapters.Add(fuctionalActivities);
            }

            return Task.FromResult(0);
        }

        /// <summary>
        /// Creates a certificate workflow item depending on the result.
        /// </summary>
        /// <param name="type">The activity's type.</param>
        /// <param name="chapter">The chapter of the workflow.</param>
        /// <param name="isMandatory">Indicating if the activity is mandatory.</param>
        /// <param name="finishedResult">The activity's outcome.</param>
        /// <returns>A new workflow item.</returns>
        private IWorkflowItem GetWorkflowItem(Type type, Chapter chapter, bool isMandatory, ExecutorResult finishedResult)
        {
            return new CertificateActivityWorkflowItem(this._activityFactory, type, chapter, finishedResult)
            {
                IsMandatory = isMandatory
            };
        }

        /// <summary>
        /// Gets a value indicating if the workflow can finish.
        /// </summary>
        public bool CanFinish
        {
            get
            {
                return this._canFinish;
            }

            set
            {
                // Raises CanFinish only on a real change, so repeated completions do not
                // re-notify.
                if (value != this._canFinish)
                {
                    this._canFinish = value;
                    this.RaisePropertyChanged("CanFinish");
                }
            }
        }

        /// <summary>
        /// Determine if the activity can start depending on the outcome of the depanding activities.
        /// </summary>
        /// <param name="item">The activity item to be tested.</param>
        /// <returns><c>true</c> if the activity can be started, otherwise <c>false</c>.</returns>
        public bool CanStartItem(IWorkflowItem item)
        {
            // The basic tests head the chain and may always start.
            if (item == this._basicTestsWorkflowItem)
            {
                return true;
            }

            if (item == this._mechanicalTestsWorkflowItem)
            {
                // Each later test unlocks once its predecessor reaches Disabled, Failed or Passed;
                // a failed test does not block the next one.
                return this._basicTestsWorkflowItem.Result == ExecutorResult.Disabled ||
                    this._basicTestsWorkflowItem.Result == ExecutorResult.Failed ||
                    this._basicTestsWorkflowItem.Result == ExecutorResult.Passed;
            }

            if (item == this._sensorTestsWorkflowItem)
            {
                return this._mechanicalTestsWorkflowItem.Result == ExecutorResult.Disabled ||
                    this._mechanicalTestsWorkflowItem.Result == ExecutorResult.Failed ||
                    this._mechanicalTestsWorkflowItem.Result == ExecutorResult.Passed;
            }

            if (item == this._pumpTestWorkflowItem)
            {
                return this._sensorTestsWorkflowItem.Result == ExecutorResult.Disabled ||
                    this._sensorTestsWorkflowItem.Result == ExecutorResult.Failed ||
                    this._sensorTestsWorkflowItem.Result == ExecutorResult.Passed;
            }

            // Both pump tests hang off the sensor tests, so they can run in either order.
            if (item == this._pumpTestPxWorkflowItem)
            {
                return this._sensorTestsWorkflowItem.Result == ExecutorResult.Disabled ||
                    this._sensorTestsWorkflowItem.Result == ExecutorResult.Failed ||
                    this._sensorTestsWorkflowItem.Result == ExecutorResult.Passed;
            }

            if (item == this._stirrerTestWorkflowItem)
            {
                var previous = this._pumpTestWorkflowItem ?? this._sensorTestsWorkflowItem;
                return previous.Result == ExecutorResult.Disabled ||
                    previous.Result == ExecutorResult.Failed ||
                    previous.Result == ExecutorResult.Passed;
            }

            if (item == this._coverUpTestWorkflowItem)
            {
                return this._stirrerTestWorkflowItem.Result == ExecutorResult.Disabled ||
                    this._stirrerTestWorkflowItem.Result == ExecutorResult.Failed ||
                    this._stirrerTestWorkflowItem.Result == ExecutorResult.Passed;
            }

            if (item == this._optionsTestsWorkflowItem)
            {
                // The options test follows the PX pump test if present, otherwise the cover-up
                // test, otherwise the stirrer test, or its own predecessor if that is excluded too.
                if (this._pumpTestPxWorkflowItem != null)
                {
                    return this._pumpTestPxWorkflowItem.Result == ExecutorResult.Disabled ||
                        this._pumpTestPxWorkflowItem.Result == ExecutorResult.Failed ||
                        this._pumpTestPxWorkflowItem.Result == ExecutorResult.Passed;
                }
                else if (this._coverUpTestWorkflowItem != null)
                {
                    return this._coverUpTestWorkflowItem.Result == ExecutorResult.Disabled ||
                        this._coverUpTestWorkflowItem.Result == ExecutorResult.Failed ||
                        this._coverUpTestWorkflowItem.Result == ExecutorResult.Passed;
                }
                else
                {
                    var previous = this._stirrerTestWorkflowItem ?? this._pumpTestWorkflowItem ?? this._sensorTestsWorkflowItem;
                    return previous.Result == ExecutorResult.Disabled ||
                        previous.Result == ExecutorResult.Failed ||
                        previous.Result == ExecutorResult.Passed;
                }
            }

            if (item == this._manualTestsKfWorkflowItem)
            {
                if (this._optionsTestsWorkflowItem != null)
                {
                    return this._optionsTestsWorkflowItem.Result == ExecutorResult.Disabled ||
                        this._optionsTestsWorkflowItem.Result == ExecutorResult.Failed ||
                        this._optionsTestsWorkflowItem.Result == ExecutorResult.Passed;
                }
                else
                {
                    var previous = this._stirrerTestWorkflowItem ?? this._pumpTestWorkflowItem ?? this._sensorTestsWorkflowItem;
                    return previous.Result == ExecutorResult.Disabled ||
                        previous.Result == ExecutorResult.Failed ||
                        previous.Result == ExecutorResult.Passed;
                }
            }

            if (item == this._manualValveTestWorkflowItem)
            {
                if (this._optionsTestsWorkflowItem != null)
                {
                    return this._optionsTestsWorkflowItem.Result == ExecutorResult.Disabled ||
                        this._optionsTestsWorkflowItem.Result == ExecutorResult.Failed ||
                        this._optionsTestsWorkflowItem.Result == ExecutorResult.Passed;
                }
                else
                {
                    // With the options test excluded the valve test follows the PX pump test, or
                    // the sensor tests if that is excluded too.
                    var previous = this._pumpTestPxWorkflowItem ?? this._sensorTestsWorkflowItem;
                    return previous.Result == ExecutorResult.Disabled ||
                        previous.Result == ExecutorResult.Failed ||
                        previous.Result == ExecutorResult.Passed;
                }
            }

            if (item == this._pressureLeakageTestWorkflowItem)
            {
                var previous = this._manualValveTestWorkflowItem ?? this._optionsTestsWorkflowItem ?? this._pumpTestPxWorkflowItem ?? this._sensorTestsWorkflowItem;
                return previous.Result == ExecutorResult.Disabled ||
                    previous.Result == ExecutorResult.Failed ||
                    previous.Result == ExecutorResult.Passed;
            }

            // The reloaded certificate items InitializeAsync(result) put in the chapter can be
            // started; any item not created by this workflow is rejected.
            if (this.Chapters.Any(chapter => chapter.Items.Contains(item)))
            {
                return true;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Raises the <see cref="Completed"/> event.
        /// </summary>
        private void RaiseCompleted()
        {
            this.Completed?.Invoke(this, EventArgs.Empty);
        }
        #endregion ----- IWorkflow -----
        #region ----- IDataProducer -----
        /// <summary>
        /// Gets a value indicating if any of the activities executors has unsaved data 
        /// that needs to be saved if the application would be closed.
        /// </summary>
        public bool HasUnsavedData
        {
            get
            {
                // Every item must implement IDataProducer; the cast throws for any item that does
                // not.
                return this.Chapters.Any(chapter => chapter.Items.Any(item => ((IDataProducer)item).HasUnsavedData));
            }
        }
        #endregion ----- IDataProducer -----

        #region -------------------- Variables --------------------

        /// <summary>
        /// Instance of <see cref="IActivityFactory"/>.
        /// </summary>
        private readonly IActivityFactory _activityFactory;

        /// <summary>
        /// A dictionary that holds the activities.
        /// </summary>
        private readonly Dictionary<DrabeBexActivity, Type> _activeList;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the basic test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _basicTestsWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the mechanical test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _mechanicalTestsWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the sensor test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _sensorTestsWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the pumps test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _pumpTestWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the px pumps test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _pumpTestPxWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the stirrer test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _stirrerTestWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the cover up test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _coverUpTestWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the options test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _optionsTestsWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the manual KF test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _manualTestsKfWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the manual pneumatics valve test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _manualValveTestWorkflowItem;

        /// <summary>
        /// Instance of <see cref="ActivityWorkflowItem"/> for the pressure leakage test activity.
        /// </summary>
        private readonly ActivityWorkflowItem _pressureLeakageTestWorkflowItem;

        /// <summary>
        /// A value indicating if the workflow can finish.
        /// </summary>
        private bool _canFinish;
        #endregion -------------------- Variables --------------------

    }
}
