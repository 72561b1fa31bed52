using System.IO;
using System.Runtime.Serialization;
using PRIRONOR.Calralio.DSM.Device;
using Xunit;

namespace PRIRONOR.Calralio.DSM.Tests
{
    public class ContractTests
    {
        [Fact]
        public void DeviceTypeTravelsUnderItsContractName()
        {
            var serializer = new DataContractSerializer(typeof(DeviceType));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, DeviceType.Titrator);
                stream.Position = 0;
                Assert.Equal(DeviceType.Titrator, serializer.ReadObject(stream));
            }
        }
    }
}
