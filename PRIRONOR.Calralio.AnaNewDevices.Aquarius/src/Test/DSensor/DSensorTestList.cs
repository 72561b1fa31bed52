/*
 * Builds the fixed digital sensor checklist: the constructor fills the inherited TestList once,
 * and Title returns the shared PerformTest resource text. The class holds no other state.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Test.DSensor;
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using ChecklistItemNames = PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.AquariusTest;
using Properties = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor
{
    #region TestList

    /// <summary>
    /// Two checks per digital sensor, communication first and then function.
    /// </summary>
    public class DSensorTestList : ChecklistBaseTestList, IDSensorTestList
    {
        #region Properties

        /// <summary>
        /// Title does not depend on the items; each get reads the PerformTest resource.
        /// </summary>
        public String Title { get { return Properties.AquariusText.PerformTest; } }

        #endregion

        #region Con-/Destructor

        public DSensorTestList()
        {
            // Array order sets display order, so the A) and B) labels must follow it.
            // CreateOptions is called once per item, not once for both, and both items use
            // one-line layout.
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
