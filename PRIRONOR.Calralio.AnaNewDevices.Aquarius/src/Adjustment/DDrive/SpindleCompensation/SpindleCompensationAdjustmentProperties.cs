/*
 * Describes the single editable setting of the spindle compensation step: one string property
 * labelled by the "Aquarius:SpindleCompensation_um" text id, starting as an empty string and tied
 * to the dDrive address getter in AquariusConstants.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.Counters;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Adjustment.DDrive.SpindleCompensation
{
    public class SpindleCompensationAdjustmentProperties : ISpindleCompensationAdjustmentProperties
    {
        public List<IDevicePropertiesList> DeviceProperties
        {
            get
            {
                // Fresh objects are built on every read, so edits to a returned list or property
                // are not seen by the next caller that reads DeviceProperties.
                return new List<IDevicePropertiesList>()
                    {
                        new DevicePropertiesList(
                            new List<SingleStringBaseDeviceProperty>()
                                {
                                    new SingleStringDeviceProperty(new SpindleCompensationProperty("Aquarius:SpindleCompensation_um"), "",
                                        AquariusConstants.GetDDriveSpindleCompensationAdjustmentPropertyAddress, 1),
                                }, 1)
                    };
            }
        }
    }
}
