/*
 * Checks that a module checklist activity finishes and writes one record while the core is
 * disconnected and its context has no DSM device. The module manager is faked by method name and
 * reports one dDrive module. DriveCleaning fills in the abstract members for that module type and
 * supplies one checklist with a single item. The test ticks that item's only option and finishes
 * the activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.Activity.MultipleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Checklist.ModuleChecklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.ModuleManager;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Tests;
using Xunit;

namespace PRIRONOR.Calralio.AnaNewDevices.Tests
{
    public class ModuleChecklistTests
    {
        [Fact]
        public async Task ChecklistOfAModuleIsRecordedWhileTheContextHasNoDsmDevice()
        {
            var core = new TestCore { CoreState = CoreState.Disconnected };
            var records = new RecordServiceSpy();
            // Only Initialize and GetModuleNamesAndSerialNumbersAsync get answers; the single
            // module's type matches DriveCleaning's ModuleType.
            var modules = Fake<IBaseModuleManager>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["Initialize"] = args => Task.CompletedTask,
                ["GetModuleNamesAndSerialNumbersAsync"] = args => Task.FromResult<ICollection<IModuleData>>(new IModuleData[] { new ModuleData("dDrive", "DD00000001", ModuleType.dDrive) }),
            });
            var activity = new DriveCleaning(core, modules, records);
            await activity.InitializeAsync();
            await activity.ActivateAsync();
            // Ticks the single item's only option, whose related result is Passed.
            activity.ChecklistList.Single().Checklist.Single().Options[0].IsChecked = true;

            await activity.Finish();

            // Exactly one record is written even though the core is disconnected.
            Assert.Single(records.Records);
        }

        private class DriveCleaning : ModuleChecklistBaseActivity
        {
            /// <summary>
            /// Shared by the checklist and its item; the only option maps to ExecutorResult.Passed.
            /// </summary>
            private static readonly IChecklistItemOption[] Options =
            {
                new ChecklistItemOption { Name = "OK", RelatedResult = ExecutorResult.Passed },
            };

            /// <summary>
            /// The device communication and Arm service are fakes with no methods answered, so this
            /// path needs neither of them.
            /// </summary>
            public DriveCleaning(ICore core, IBaseModuleManager modules, IRecordService records)
                : base(new Items(), core, Fake<IDeviceCommunication>.Create(new Dictionary<string, Func<object[], object>>()), modules, records,
                    Fake<IArmService>.Create(new Dictionary<string, Func<object[], object>>()))
            {
            }

            public override ModuleType ModuleType => ModuleType.dDrive;

            public override string Name => "Drive cleaning";

            protected override string SectionId => "DriveCleaning";

            protected override string SectionTitle => "Drive cleaning";

            private class Items : IMultipleBaseChecklist
            {
                public IEnumerable<IChecklistItems> ChecklistList { get; } = new[]
                {
                    new ChecklistItems { Options = Options, Checklist = new[] { new ChecklistItem("1", "Rod", "Piston rod clean", Options) } },
                };
            }
        }
    }
}
