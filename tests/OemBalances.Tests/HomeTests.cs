/*
 * Connects programs built for the OEM models and checks what the connection sets up. This covers
 * the device and home screen chosen for a model and the module state the home screen reads,
 * including which details an approved module leaves unread. It also checks that each family's menu
 * lists distinct types whose activities the core can build. Every test disposes its program at the
 * end of its using block.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.Weighing;
using PRIRONOR.Calralio.Balance.Workflow;
using PRIRONOR.Calralio.Sics;
using Xunit;

namespace PRIRONOR.Calralio.Balance.OemBalances.Tests
{
    public class HomeTests
    {
        [Fact]
        public async Task Connect_LoadsTheModulesFamilyAndItsHomeScreenShowsTheModulesState()
        {
            using (var program = new Program("JALRATO"))
            {
                await program.ConnectAsync();

                Assert.Equal(CoreState.Connected, program.Core.CoreState);
                // The device class name comes from the module's family; JALRATO loads
                // OemBalancesJalrato.
                Assert.Equal("OemBalancesJalrato", program.Core.Context.DeviceInfo.Name);
                Assert.IsType<OemBalances.Balance.SerialComBalance>(program.Core.Context.Device);
                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                // The home screen reads the module's state in the background. The asserts start
                // only once the weighing setting is non-null, and the wait fails after five
                // seconds.
                await Program.Until(() => home.OemBalanceState.WeighingSetting != null);
                var state = home.OemBalanceState;
                // Both values are those the program's module reports: type definition number
                // 2.7.1.8.2 and software version 3.1.4.
                Assert.Equal("2.7.1.8.2", state.Tdnr.ToString());
                Assert.Equal("3.1.4", state.BridgeSoftwareVersion);
                // The module reports its environment (M02 2), auto zero (M03 0) and readability (M23 0) by its own ids.
                Assert.Equal(EnvironmentMode.Challenging, state.WeighingSetting.EnvironmentMode);
                Assert.Equal(AutoZero.On, state.WeighingSetting.AutoZero);
                Assert.Equal(Readability.Hidden, state.WeighingSetting.Readability);
                // The cell id comes from XP0305 when the module does not know XP0361; the user calibration is not done.
                Assert.Equal("C1234567", state.CellId);
                Assert.Equal(AdjustmentState.NotOk, state.AdjustmentInfo.UserCalibration);
            }
        }

        [Fact]
        public async Task ApprovedModule_HomeScreenLeavesTheDetailsUnread()
        {
            // With approved set, the program writes XP0335 1 into the module's customer data set,
            // so the module reads as approved.
            using (var program = new Program("JALRATO", approved: true))
            {
                await program.ConnectAsync();

                var home = Assert.IsType<HomeActivity>(program.Executor.CurrentActivity);
                await Program.Until(() => home.OemBalanceState.WeighingSetting != null);
                Assert.True(home.OemBalanceState.IsApprovedMode);
                // In approved mode the adjustment info stays null.
                Assert.Null(home.OemBalanceState.AdjustmentInfo);
                // XP0305, which otherwise supplies the cell id, must never be sent.
                Assert.DoesNotContain("XP0305", program.Instrument.ReceivedLines);
            }
        }

        /// <summary>
        /// Each family's device class lists the assemblies whose balance, home screen and test chapters serve its models.
        /// </summary>
        [Fact]
        public async Task EachFamilysDeviceClass_ServesItsFamilysBalanceHomeAndTestChapters()
        {
            // Each row holds a model, its expected device type, its home activity and its test
            // chapter factory. Models can share a family's types: TORDEVIO uses the JALRATO ones,
            // and CALDANOR uses the PBK balance with the SELDEVEX screens.
            var families = new (string Model, Type Balance, Type Home, Type Chapters)[]
            {
                ("JALRATO", typeof(OemBalances.Balance.SerialComBalance), typeof(HomeActivity), typeof(Workflow.JalratoTestChapterFactory)),
                ("TORDEVIO", typeof(OemBalances.Balance.SerialComBalance), typeof(HomeActivity), typeof(Workflow.JalratoTestChapterFactory)),
                ("WMS", typeof(WMS.SerialComBalance), typeof(WMS.HomeActivity), typeof(WMS.Workflow.TestChapterFactoryWithInternalWeights)),
                ("WMF", typeof(OemBalances.Balance.EthernetBalance), typeof(HomeActivity), typeof(WMF.Workflow.TestChapterFactoryWithInternalWeights)),
                ("PBK", typeof(PBK.SerialComBalance), typeof(PBK.HomeActivity), typeof(PBK.Workflow.TestChapterFactoryWithInternalWeights)),
                ("SELDEVEX", typeof(PBK.SerialComBalance), typeof(SELDEVEX.HomeActivity), typeof(SELDEVEX.Workflow.TestChapterFactoryWithInternalWeights)),
                ("CALDANOR", typeof(PBK.SerialComBalance), typeof(SELDEVEX.HomeActivity), typeof(SELDEVEX.Workflow.TestChapterFactoryWithInternalWeights)),
            };

            foreach (var family in families)
            {
                // Each model gets its own program, which is disposed before the next model
                // connects.
                using (var program = new Program(family.Model))
                {
                    await program.ConnectAsync();

                    Assert.IsType(family.Balance, program.Core.Context.Device);
                    Assert.IsType(family.Home, program.Executor.CurrentActivity);
                    // The chapter factory is resolved from the device's container, so this checks
                    // which implementation the family registers.
                    Assert.IsType(family.Chapters, program.Device.GetInstance<ITestChapterFactory>());
                    var items = program.Core.Context.DeviceInfo.Groups.SelectMany(g => g.Items).ToList();
                    // Comparing the item count with the count of distinct types proves that no
                    // type appears twice in the menu.
                    Assert.Equal(items.Count, items.Select(i => i.Type).Distinct().Count());
                    // The device container builds every screen of the menu.
                    foreach (var item in items.Where(i => i.Class == "Activity"))
                    {
                        // Menu items name their type only by full name, so every loaded assembly
                        // is asked. First throws if no assembly knows the name.
                        var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(item.Type)).First(t => t != null);
                        // IsType needs the exact type, so the core may not hand back a subclass.
                        Assert.IsType(type, program.Core.CreateActivity(type));
                    }
                }
            }
        }
    }
}
