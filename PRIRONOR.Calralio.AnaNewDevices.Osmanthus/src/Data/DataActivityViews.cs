/*
 * Declares one empty view class for each instrument data activity. Four of them reuse the common
 * modify-data screen and the model-type view reuses the load-model-type screen, so layout changes
 * belong in those base classes.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data.ModelType;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data
{
    // The screens of the instrument data activities are the common data screens.

    public class SerialNumberActivityView : ModifyDataActivityView
    {
    }

    public class SetOpticalUnitIdActivityView : ModifyDataActivityView
    {
    }

    public class SetUvLampUsageActivityView : ModifyDataActivityView
    {
    }

    public class ResetLampUsageActivityView : ModifyDataActivityView
    {
    }

    public class LoadModelTypeActivityView : LoadModelTypeBaseActivityView
    {
    }
}
