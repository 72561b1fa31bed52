using System.IO;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.LoadData;
using PRIRONOR.Calralio.Balance.MoistureAnalyzer.DeviceConfiguration;
using Xunit;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Tests
{
    public class DataTests
    {
        /// <summary>
        /// The analyzer refuses the configuration's last command: the download counts it, and the next menu item
        /// opens in place of the screen all the same.
        /// </summary>
        [Fact]
        public async Task DeviceConfiguration_LastCommandRefused_TheNextMenuItemOpens()
        {
            using (var program = new Program())
            {
                await program.ConnectAsync();
                var configuration = await program.ActivateAsync<DeviceConfigurationActivity>();
                string file = Path.GetTempFileName();
                File.WriteAllText(file, "<file><header><key>" + Program.SerialNumber + "</key></header><parameters>"
                    + "<parameter command=\"XA1002\"><values><value>1</value></values></parameter></parameters></file>");
                configuration.FileName = file;
                await configuration.LoadConfigurationToBalanceAsync();
                File.Delete(file);
                Assert.Equal(State.DownloadFinishedWithErrors, configuration.State);

                Assert.IsType<LoadCellDataActivity>(await program.ActivateAsync<LoadCellDataActivity>());
            }
        }
    }
}
