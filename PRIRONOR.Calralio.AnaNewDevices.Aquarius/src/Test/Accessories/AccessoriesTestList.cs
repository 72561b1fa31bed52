/*
 * Defines the accessories checklist as a titled list with a single item, the sensor cable, built
 * on the shared checklist base.
 */
using System;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ChecklistTest;
using ChecklistItemNames = PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.AquariusTest;
using Properties = PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties.AquariusText;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Accessories
{
    public class AccessoriesTestList : ChecklistBaseTestList, IAccessoriesTestList
    {
        #region Properties

        public String Title { get { return Properties.AquariusText.PerformTest; } }

        #endregion


        #region Con-/Destructor

        public AccessoriesTestList()
        {
            // The list has exactly one entry, labelled "A)", with its options from the base's
            // CreateOptions and needTwoLines set to true.
            TestList = new[]
            {
                new ChecklistTestItem(CHECK_ID_1, ChecklistItemNames.SensorCable, "A)", CreateOptions(), needTwoLines: true)
            };
        }

        #endregion
    }
}
