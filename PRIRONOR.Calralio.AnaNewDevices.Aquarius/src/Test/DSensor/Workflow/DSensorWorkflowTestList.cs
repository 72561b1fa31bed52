/*
 * Builds the digital sensor checklist that sits behind IDSensorWorkflowTestList. The constructor
 * fills the inherited TestList once, and Title returns the shared PerformTest resource text.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor;
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using ChecklistItemNames = PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.AquariusTest;
using Properties = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor.Workflow
{
    #region TestList

    /// <summary>
    /// Workflow list with the same two items and IDs as DSensorTestList.
    /// </summary>
    public class DSensorWorkflowTestList : ChecklistBaseTestList, IDSensorWorkflowTestList
    {
        #region Properties

        /// <summary>
        /// The heading is the same resource text as in the other lists and does not change with the
        /// items.
        /// </summary>
        public String Title { get { return Properties.AquariusText.PerformTest; } }

        #endregion

        #region Con-/Destructor

        public DSensorWorkflowTestList()
        {
            // These items copy DSensorTestList's, so a change to IDs, labels, order or layout
            // there must be repeated here to keep the two lists alike.
            TestList = new[]
            {
                // Manueller Test
                new ChecklistTestItem(CHECK_ID_1, ChecklistItemNames.SensorCommunication, "A)", CreateOptions(), needTwoLines: false),
                new ChecklistTestItem(CHECK_ID_2, ChecklistItemNames.SensorFunctional, "B)", CreateOptions(), needTwoLines: false)
            };
        }

        #endregion
    }

    #endregion
}
