namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Coulometric.Workflow.SingleModule.FunctionalTest.Report.DefineModules.Data
{
    using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.DefineModules.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager.ModuleDataList;
    using PRIRONOR.Calralio.Device.Connection.v2;
    using PRIRONOR.Calralio.DSM.ConnectionServices.Services.v2;
    using PRIRONOR.Calralio.Proxy;
    using Properties;

    /// <summary>
    /// Module list in the first step, module selection, for an Aquarius SingleModuleFunctionalTest.
    /// </summary>
    public class SingleModuleFunctionalTestModuleList : ISingleModuleFunctionalTestModuleList
    {
    }
}
