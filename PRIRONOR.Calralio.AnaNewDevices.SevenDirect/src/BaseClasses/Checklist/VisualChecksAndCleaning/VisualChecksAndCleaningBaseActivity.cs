/*
 * Runs the visual checks and cleaning step as a checklist activity with three simple tables, for
 * the instrument, the electrode arm and the sensor, in that order. The constructor passes the
 * shared services to ChecklistBaseActivity and then builds the tables from the three injected
 * checklists. This class overrides only the name, list id and title; reporting and state handling
 * are left to the base class.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.BaseClasses.Checklist.VisualChecksAndCleaning
{
    using System;
    using CommonBaseClasses.DeviceCommunication;
    using Properties;
    using Record;

    public abstract class VisualChecksAndCleaningBaseActivity : ChecklistBaseActivity
    {
        #region Fields and Properties

        public override string Name
        {
            get { return AnaSevenText.VisualChecksAndCleaningTitle; }
        }

        protected override string ListId
        {
            get
            {
                return "VisualChecksAndCleaning";
            }
        }

        protected override string MainTitle
        {
            get
            {
                return AnaSevenText.VisualChecksAndCleaningTitle;
            }
        }
        #endregion

        public VisualChecksAndCleaningBaseActivity(IInstrumentChecklist instrumentChecklist, IElectrodeArmChecklist electrodeArmChecklist, ISensorChecklist sensorChecklist, ICore core, IDeviceCommunication deviceCommunication, IRecordService recordService)
            : base(core, deviceCommunication, recordService)
        {
            InitializeChecklistTables(instrumentChecklist, electrodeArmChecklist, sensorChecklist);
        }

        #region Method
        /// <summary>
        /// Arguments are checked in order, so when several are null the exception names the first
        /// of instrumentChecklist, electrodeArmChecklist and sensorChecklist. ChecklistTables is
        /// assigned only once all three are present.
        /// </summary>
        private void InitializeChecklistTables(IInstrumentChecklist instrumentChecklist, IElectrodeArmChecklist electrodeArmChecklist, ISensorChecklist sensorChecklist)
        {
            if (instrumentChecklist == null)
            {
                throw new ArgumentNullException("instrumentChecklist");
            }
            else if (electrodeArmChecklist == null)
            {
                throw new ArgumentNullException("electrodeArmChecklist");
            }
            else if (sensorChecklist == null)
            {
                throw new ArgumentNullException("sensorChecklist");
            }

            // Each table gets its own title key, and this array order is the order in which
            // ChecklistTables is enumerated.
            ChecklistTables = new[]
            {
                new SimpleChecklistTable(
                    new ChecklistTableData(instrumentChecklist),
                    "Activities:Instrument"),
                new SimpleChecklistTable(
                    new ChecklistTableData(electrodeArmChecklist),
                    "Activities:ElectrodeArm"),
                new SimpleChecklistTable(
                    new ChecklistTableData(sensorChecklist),
                    "Activities:Sensor"),
            };
        }
        #endregion
    }
}
