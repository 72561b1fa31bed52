/*
 * Declares the dSens visual-checks activity. It only supplies its title, the dSens module type, a
 * section id and an empty section title. All six injected services, including the checklist,
 * connected module manager and arm service, go unchanged to AquariusModuleChecklistBaseActivity.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleManager.Connected;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Checklist.VisualChecks.DSens
{
    public class DSensVisualChecksActivity : AquariusModuleChecklistBaseActivity
    {
        public override string Name => AquariusText.DSensVisualChecksTitle;
        /// <summary>
        /// The enum member is dSens, written in lower case, unlike Burette.
        /// </summary>
        public override CommonBaseClasses.Data.ModuleType ModuleType => CommonBaseClasses.Data.ModuleType.dSens;

        protected override string SectionId => "DSensVisualChecks";
        protected override string SectionTitle => "";

        public DSensVisualChecksActivity(IDSensVisualChecksList checklist, ICore core,
            IDeviceCommunication deviceCommunication, IConnectedModuleManager moduleManager, IRecordService recordService, IArmService armService)
            : base(checklist, core, deviceCommunication, moduleManager, recordService, armService)
        {

        }
    }
}
